/*
 * Collects the new company's name, logo, country and plane colours and writes each choice for
 * company 0 straight into g.gl. Awake fills the fixed labels, and OnEnable seeds the country,
 * restores the name field and rewrites every part's colour before refreshing. The change handlers
 * update g.gl or the page's own part and colour state, then call updateView. Next saves the
 * trimmed name once more and only moves on when it is not empty.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fourth setup page: the company's name, logo (one of 200), country and the colours of the 8
/// parts of its planes, written into g.gl for company 0 as a new game reads them.
/// </summary>
public class RegisterCompany : MonoBehaviour
{
    public Text textTitle;
    public Text textCompanyNameText;
    public Text textLogoText;
    public Text textLogo;
    public Text textCountryText;
    public Text textCountry;
    public Text textPlaneColorText;
    public Text textPlanePart;
    public Text textPlaneColor;
    public Text textBack;
    public Text textNext;
    public InputField inputCompanyName;
    public Image imageLogo;
    public Image imagePlaneColor;
    public Button buttonNext;
    public GameSettingCanvasManager canvas_manager;

    private const int Logo_Num = 200;
    private const int Plane_Part_Num = 8;
    // The colours a plane part can take, as 0..255 RGB.
    private static readonly int[,] Palette = {
        { 255, 255, 255 }, { 30, 30, 30 }, { 200, 30, 40 }, { 240, 140, 20 }, { 250, 210, 30 },
        { 30, 150, 60 }, { 30, 80, 200 }, { 90, 170, 240 }, { 120, 50, 160 }, { 150, 150, 150 }
    };

    private Lang lang;
    private int plane_part;
    /// <summary>
    /// A Palette row index for each plane part; all parts start at row 0.
    /// </summary>
    private int[] part_color = new int[Plane_Part_Num];

    void Awake()
    {
        lang = new Lang("language", "register_company_" + g.gl.Language);
        textTitle.text = lang.getString("title");
        textCompanyNameText.text = lang.getString("company_name");
        textLogoText.text = lang.getString("logo");
        textCountryText.text = lang.getString("country");
        textPlaneColorText.text = lang.getString("plane_color");
        textBack.text = lang.getString("back");
        textNext.text = lang.getString("next");
    }

    void OnEnable()
    {
        // The country starts as the main hub's.
        if (g.gl.MainCity[0] >= 0)
        {
            // This runs on every enable, so returning to this page resets the country to the main
            // hub's.
            g.gl.CountryIndex[0] = g.gl.City[g.gl.MainCity[0]].country;
        }
        inputCompanyName.text = g.gl.CompanyName[0] ?? string.Empty;
        // Copies every part's colour into g.gl, so parts the player never changes still get a
        // palette colour.
        for (int i = 0; i < Plane_Part_Num; i++)
        {
            SetPartColor(i, part_color[i]);
        }
        updateView();
    }

    private void updateView()
    {
        // The index is 0-based but shown from 1: index 0 shows "1" and loads logo_0.
        textLogo.text = (g.gl.CompanyLogoIndex[0] + 1).ToString();
        imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + g.gl.CompanyLogoIndex[0]);
        textCountry.text = g.gl.CountryName[g.gl.CountryIndex[0]];
        textPlanePart.text = string.Format(lang.getString("plane_part"), plane_part + 1);
        int c = part_color[plane_part];
        // The colour name key follows the palette row, so row 3 reads "color_3".
        textPlaneColor.text = lang.getString("color_" + c);
        imagePlaneColor.color = new Color(Palette[c, 0] / 255f, Palette[c, 1] / 255f, Palette[c, 2] / 255f);
        // Checks the field's current text, not g.gl.CompanyName, which is only set on end of edit
        // or Next.
        SetGui.SetButton(buttonNext, inputCompanyName.text.Trim().Length > 0);
    }

    private void SetPartColor(int part, int color)
    {
        part_color[part] = color;
        for (int j = 0; j < 3; j++)
        {
            g.gl.CompanyPlaneColor[0, part, j] = Palette[color, j];
        }
    }

    public void OnEndEditCompanyName()
    {
        g.gl.CompanyName[0] = inputCompanyName.text.Trim();
        updateView();
    }

    public void ChangeLogo(int step)
    {
        g.gl.PlaySound_PlusMinus();
        // Adding Logo_Num first keeps the result non-negative: index 0 with step -1 gives (0 - 1 +
        // 200) % 200 = 199.
        g.gl.CompanyLogoIndex[0] = (g.gl.CompanyLogoIndex[0] + step + Logo_Num) % Logo_Num;
        updateView();
    }

    public void ChangeCountry(int step)
    {
        g.gl.PlaySound_PlusMinus();
        g.gl.CountryIndex[0] = (g.gl.CountryIndex[0] + step + Global.CountryNum) % Global.CountryNum;
        updateView();
    }

    public void ChangePlanePart(int step)
    {
        g.gl.PlaySound_PlusMinus();
        // Wraps the same way: part 7 with step +1 goes to 0.
        plane_part = (plane_part + step + Plane_Part_Num) % Plane_Part_Num;
        updateView();
    }

    public void ChangePlaneColor(int step)
    {
        g.gl.PlaySound_PlusMinus();
        // The number of palette rows, so colours wrap from the last row back to row 0.
        int n = Palette.GetLength(0);
        SetPartColor(plane_part, (part_color[plane_part] + step + n) % n);
        updateView();
    }

    public void Back()
    {
        g.gl.PlaySound_BackButton();
        canvas_manager.backFromRegisterCompany();
    }

    public void Next()
    {
        // Saves the name again here in case the end-of-edit event did not fire.
        g.gl.CompanyName[0] = inputCompanyName.text.Trim();
        if (g.gl.CompanyName[0].Length == 0)
        {
            return;
        }
        g.gl.PlaySound_NextButton();
        canvas_manager.nextFromRegisterCompany();
    }
}
