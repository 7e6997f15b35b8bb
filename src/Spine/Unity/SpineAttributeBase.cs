/*
 * Abstract Unity PropertyAttribute with two string settings, both empty by default.
 */
namespace Spine.Unity {
	public abstract class SpineAttributeBase : UnityEngine.PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
	}
}
