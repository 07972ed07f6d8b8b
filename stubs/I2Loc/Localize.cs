// Stands in for I2 Localization's Localize component: holds a term and, while enabled, puts its
// translation into the DynamicText on the same object whenever the language changes.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term;

		void OnEnable() {
			LocalizationManager.enabledLocalizes.Add(this);
			OnLocalize();
		}

		void OnDisable() {
			LocalizationManager.enabledLocalizes.Remove(this);
		}

		public void OnLocalize() {
			DynamicText target = GetComponent<DynamicText>();
			if (target != null && !string.IsNullOrEmpty(Term)) {
				target.SetText(LocalizationManager.GetTermTranslation(Term));
			}
		}
	}
}
