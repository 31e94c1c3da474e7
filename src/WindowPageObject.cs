/*
 * Holds a public reference to one UI Image for a window page.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowPageObject : MonoBehaviour {


    public Image InternalImage;
}
