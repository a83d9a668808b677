/*
 * Puts the number as text and the sign's sprite onto the screen's canvas, once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PuzzleE
{
    public class Screen : Indice
    {

        Transform canvas;
        Text textNumber;
        Image imageSign;

        void Start()
        {
            canvas = transform.GetChild(0);
            // The canvas's fourth and fifth children (indices 3 and 4) are expected to hold a Text
            // and an Image respectively.
            textNumber = canvas.GetChild(3).GetComponent<Text>();
            textNumber.text = number.ToString();
            imageSign = canvas.GetChild(4).GetComponent<Image>();
            imageSign.sprite = Resources.Load<Sprite>("Sprites/" + sign);
        }
    }
}
