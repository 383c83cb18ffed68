/*
 * Holds a city name text, an airport slot text and a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelPointer : MonoBehaviour
{
    public Text cityName, airportSlot;

    public RectTransform rectTr;
}
