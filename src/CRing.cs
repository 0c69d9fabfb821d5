/*
 * A temporary part that holds an offset, deltaPosite, for its owner to apply.
 */
using UnityEngine;

public class CRing : CTmpPart {
	public Vector2 deltaPosite;

	public CRing() {

	}

}
