/*
 * At start, formats Application.version through Template into the Text on this object, if it has
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Version : MonoBehaviour
{
    public string Template = "Beta v.{0}";

    void Start()
    {
        Text w = GetComponent<Text>();
        if (w != null)
        {
            w.text = string.Format(Template, Application.version);
        }
    }

    void Update()
    {
    }
}
