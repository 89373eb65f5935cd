/*
 * Shows falseImage whenever the linked toggle is off, both at Start and after each change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Toogle
{
	public class Toggle:MonoBehaviour  {

		public UnityEngine.UI.Toggle toggle ;
		public Image falseImage;

		// Use this for initialization
		void Start ()
		{
			toggle.onValueChanged.AddListener (delegate {
				falseImage.enabled = !toggle.isOn;
			});
			falseImage.enabled = !toggle.isOn;
		}
	}
}
