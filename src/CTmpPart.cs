using UnityEngine;
using System.IO;

/// <summary>
/// Helper part owned by a level object (door leaf, rotater base, rat and star overlays, wall
/// collider strips, spring rings). It is never added to LevelMgr, but it answers as an ILevelObject
/// of type TMP_PART, because colliders are cast to ILevelObject when something hits them.
/// </summary>
public class CTmpPart : CQuadSprite, ILevelObject
{
	public CTmpPart()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.TMP_PART;
	}

	/// <summary>
	/// The owner saves and rebuilds its parts, so a part has no record of its own.
	/// </summary>
	public void create(BinaryReader bin, int rmsVersion)
	{
	}

	public void saveToWriter(BinaryWriter bin)
	{
	}

	public bool isSaveded()
	{
		return false;
	}

	public void enableEdit()
	{
	}

	public void disableEdit()
	{
	}

	public void onEndConstructLevel()
	{
	}

	public void postDraw()
	{
	}

	public void onPause()
	{
	}

	public void onResume()
	{
	}

	public CObject2D getObject()
	{
		return this;
	}

	public CTouch getTouch()
	{
		return this;
	}

	public CSwitcher getSwitcher()
	{
		return null;
	}

	public CJoint getJoint()
	{
		return null;
	}

	public int getId()
	{
		return -1;
	}

	public bool isEditing()
	{
		return false;
	}

	public int getLayer()
	{
		return 0;
	}
}
