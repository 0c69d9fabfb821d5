using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Base of the level switches (button, lever): holds the ids of the joints it drives and tells
/// them when it is switched on or off.
/// </summary>
public class CSwitcher : CQuadSprite
{
	/// <summary>
	/// Ids of the linked joints; edited in the level editor.
	/// </summary>
	public ArrayList jointIds;

	/// <summary>
	/// Reusable: the switch can go back off. When false it stays on after the first switch.
	/// </summary>
	public bool unpushed;

	public CSwitcher()
	{
	}

	public void create()
	{
		jointIds = new ArrayList();
		unpushed = true;
	}

	/// <summary>
	/// The switcher block comes last in a subclass record, after the subclass fields.
	/// </summary>
	public virtual void create(BinaryReader bin, int rmsVersion)
	{
		jointIds = Utils.readIntList(bin);
		unpushed = bin.ReadBoolean();
	}

	public virtual void saveToWriter(BinaryWriter bin)
	{
		Utils.writeIntList(bin, jointIds);
		bin.Write(unpushed);
	}

	/// <summary>
	/// Registers this switch with each linked joint, so an ALL_ON or ONCE joint knows how many
	/// switches it waits for. Runs once per level build, after every object exists; ids without a
	/// joint are skipped.
	/// </summary>
	public void catJoints()
	{
		for (int i = 0; i < jointIds.Count; i++)
		{
			CJoint joint = LevelMgr.findJoint((int)jointIds[i]);
			if (joint != null)
			{
				joint.catSwitcher();
			}
		}
	}

	public void onBeginSwitch()
	{
		for (int i = 0; i < jointIds.Count; i++)
		{
			CJoint joint = LevelMgr.findJoint((int)jointIds[i]);
			if (joint != null)
			{
				joint.onBeginAction();
			}
		}
	}

	public void onEndSwitch()
	{
		for (int i = 0; i < jointIds.Count; i++)
		{
			CJoint joint = LevelMgr.findJoint((int)jointIds[i]);
			if (joint != null)
			{
				joint.onEndAction();
			}
		}
	}
}
