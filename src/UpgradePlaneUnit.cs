/*
 * Is one selectable upgrade card. Setting index loads the card's localized name and description,
 * and setting selected redraws it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePlaneUnit : BaseObject
{
    public Button buttonUnit;

    public Image imageUnitIcon;
    public Text textName;
    public Text textDescription;
    public Text textCredit;
    public Text textSelect;

    public Sprite[] spriteBg;

    public Sprite[] spriteUnitIcon;

    private int _index;

    private bool _selected;

    public bool selected {
        get { return _selected; }
        set {
            _selected = value;
            updateView ();
        }
    }

    public int index {
        set {
            _index = value;
            init ();
        }
    }

    void init ()
    {
        Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang ("language", "upgrade_plane_" + gl.Language);

        textName.text = lang_mgr.getString ("unit_title_" + _index);
        textDescription.text = lang_mgr.getString ("unit_description_" + _index);

        textSelect.text = lang_mgr.getString ("select");

        updateView ();
    }

    void updateView ()
    {
        int i;
        // Element 1 of both sprite arrays is the highlighted look and element 0 the plain one; a
        // locked card stays plain even when selected.
        if (_selected && buttonUnit.IsInteractable ()) {
            i = 1;
        } else {
            i = 0;
        }

        buttonUnit.image.sprite = spriteBg [i];
        imageUnitIcon.sprite = spriteUnitIcon [i];

        // The select text is gray when the card is selected or locked, and white only when it can
        // still be picked.
        if (_selected || !buttonUnit.IsInteractable ()) {
            textSelect.color = ImageColor._Gray;
        } else {
            textSelect.color = Color.white;
        }
    }
}
