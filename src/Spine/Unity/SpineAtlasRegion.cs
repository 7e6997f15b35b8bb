/*
 * Empty Unity PropertyAttribute that marks a field and carries no data.
 */
using UnityEngine;

namespace Spine.Unity {
	public class SpineAtlasRegion : PropertyAttribute { }
}
