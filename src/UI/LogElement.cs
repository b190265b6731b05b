/*
 * Holds the two Text labels that Log fills for each entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class LogElement : MonoBehaviour
	{
		public Text killer;
		public Text victim;
	}
}
