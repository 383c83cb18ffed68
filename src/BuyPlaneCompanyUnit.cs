/*
 * Shows imageCompany[1] when selected and imageCompany[0] otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPlaneCompanyUnit : MonoBehaviour
{
    public Image[] imageCompany;

    public void setSeleted(bool selected)
    {
        imageCompany[0].gameObject.SetActive(!selected);
        imageCompany[1].gameObject.SetActive(selected);
    }
}
