/*
 * Defines Link, a component whose Start and Update do nothing.
 */
using MessageSystem;
using UnityEngine;
using UnityEngine.UI;
using Model;
using Controller;
using UnityEngine.Animations;
using View.Avatar;

namespace View
{
    public class Link : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }
    }
}
