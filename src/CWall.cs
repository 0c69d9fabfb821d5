/*
 * Builds a themed wall segment from its type, giving straight pieces a box collider and a layer,
 * and saves or loads it as a binary record that includes the layer. Once the whole level is built,
 * onEndConstructLevel looks for velcro pads that overlap the wall. If it finds any, it turns off
 * the wall's own collider and rebuilds the affected half or halves from CTmpPart boxes that cover
 * only the stretches between pads. Those parts are kept in colliders and released together with
 * the wall. pushDown and pushUp move the layer within 0 to 29 and ask LevelMgr to update it.
 */
using System.Collections;
using UnityEngine;

public class CWall : CQuadSprite, ILevelObject
{
	private ArrayList colliders;		// type of CTmpPart
	
	private ObjectTypes.E_WALL_TYPE wallType;
	private int id = 0;
	private int layerIndex = 0;
	private bool editMode = false;
	
	public CWall()
	{
		
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType() { return ObjectTypes.E_OBJECT_TYPE.WALL; }
	/// <summary>
	/// The sprite sheet and texture come from the current LevelMgr theme, so the theme must be set
	/// before walls are created. Odd lengths reuse the next even length's frame, scaled down by
	/// n/(n+1). For example, HORIZ3 draws frame 14, the HORIZ4 frame, at 0.75 width, and HORIZ5
	/// draws frame 13 at 5/6. The transform type is switched to TFM_TRS before each of these scale
	/// calls.
	/// </summary>
	public void create(int _id, ObjectTypes.E_WALL_TYPE _wallType, Vector2 posite)
	{
		id = _id;
		wallType = _wallType;
		editMode = false;
		debugName = "Wall_id" + id.ToString();
		enableGameObject();
		enableColliders();
		// This list is new on every create call. Only the velcro split in onEndConstructLevel
		// fills it, and release walks it.
		colliders = new ArrayList();
		
		if (wallType == ObjectTypes.E_WALL_TYPE.BORD_HORIZ)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(8);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.BORD_VERT_R)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName, Spriter.E_TRANSFORM.ROT180);
			setFrame(0);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.BORD_VERT_L)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(0);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ2)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(15);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ3)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(14);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleX(0.75f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ4)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(14);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ5)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(13);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleX(5.0f / 6.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ6)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(13);
			
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ7)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(12);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleX(7.0f / 8.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ8)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(12);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ9)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(11);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleX(9.0f / 10.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ10)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(11);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ11)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(10);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleX(11.0f / 12.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ12)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(10);
			
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ13)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(9);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleX(13.0f / 14.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ14)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(9);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT2)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(7);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT3)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(6);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleY(0.75f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT4)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(6);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT5)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(5);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleY(5.0f / 6.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT6)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(5);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT7)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(4);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleY(7.0f / 8.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT8)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(4);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT9)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(3);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleY(9.0f / 10.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT10)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(3);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT11)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(2);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleY(11.0f / 12.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT12)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(2);
			
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT13)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(1);
			transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
			setScaleY(13.0f / 14.0f);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT14)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(1);

		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.ANGLE_UL)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(16);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.ANGLE_UR)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName, Spriter.E_TRANSFORM.ROT90);
			setFrame(16);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.ANGLE_DL)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName, Spriter.E_TRANSFORM.ROT270);
			setFrame(16);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.ANGLE_DR)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName, Spriter.E_TRANSFORM.ROT180);
			setFrame(16);
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.CROSS)
		{
			createFromFiles(LevelMgr.getTheme().wallsSpriteName, LevelMgr.getTheme().wallsTextureName);
			setFrame(17);
		}
		else
		{
			// An unknown type gets no sprite. It also matches none of the branches below, so it
			// gets no position, layer or collider either.
			Debugger.addError("Wall type '" + wallType.ToString() + "'not supported");
		}
		
		
		// Corner and cross pieces are only placed and layered and get no collider, so
		// onEndConstructLevel skips them.
		if (wallType == ObjectTypes.E_WALL_TYPE.ANGLE_UL || wallType == ObjectTypes.E_WALL_TYPE.ANGLE_UR ||
			wallType == ObjectTypes.E_WALL_TYPE.ANGLE_DL || wallType == ObjectTypes.E_WALL_TYPE.ANGLE_DR)
		{
			setPosite(posite.x, posite.y);
			layerIndex = 10;
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.CROSS)
		{
			setPosite(posite.x, posite.y);
			layerIndex = 11;
		}
		
		if (wallType == ObjectTypes.E_WALL_TYPE.HORIZ14 || wallType == ObjectTypes.E_WALL_TYPE.HORIZ2 || 
			wallType == ObjectTypes.E_WALL_TYPE.HORIZ3 || wallType == ObjectTypes.E_WALL_TYPE.HORIZ4 ||
			wallType == ObjectTypes.E_WALL_TYPE.HORIZ5 || wallType == ObjectTypes.E_WALL_TYPE.HORIZ6 ||
			wallType == ObjectTypes.E_WALL_TYPE.HORIZ7 || wallType == ObjectTypes.E_WALL_TYPE.HORIZ8 ||
			wallType == ObjectTypes.E_WALL_TYPE.HORIZ9 || wallType == ObjectTypes.E_WALL_TYPE.HORIZ10 ||
			wallType == ObjectTypes.E_WALL_TYPE.HORIZ11 || wallType == ObjectTypes.E_WALL_TYPE.HORIZ12 ||
			wallType == ObjectTypes.E_WALL_TYPE.HORIZ13 || 

			wallType == ObjectTypes.E_WALL_TYPE.BORD_HORIZ)
		{
			// The box keeps its lower edge where a box of the sprite's height would have it and
			// grows upward. Its centre moves up by a quarter of the frame centre's y while its
			// height grows by half of it. With a frame centre y of 8 and a height of 16, the
			// centre rises by 2 and the height becomes 20. The lower edge stays at centre minus 8
			// and the top gains 4.
			addBoxCollider(new Vector2(getCenterX(), getCenterY() + getFrameCenter().y / 4.0f),
				new Vector2(getWidth(), getHeight() + getFrameCenter().y / 2));
			setPosite(posite.x, posite.y);
			// Horizontal pieces take the shared walls layer from ResConfig, and vertical ones
			// below take a fixed 21. Loading from a stream overwrites either value with the saved
			// one.
			layerIndex = ResConfig.LAYER_WALLS;
			getCollider().material = ResourcesMgr.getResource(ResConfig.WALL_MATERIAL_NAME).physicMaterial;
		}
		else if (wallType == ObjectTypes.E_WALL_TYPE.VERT14 || wallType == ObjectTypes.E_WALL_TYPE.VERT2 || 
			wallType == ObjectTypes.E_WALL_TYPE.VERT3 || wallType == ObjectTypes.E_WALL_TYPE.VERT4 ||
			wallType == ObjectTypes.E_WALL_TYPE.VERT5 || wallType == ObjectTypes.E_WALL_TYPE.VERT6 ||
			wallType == ObjectTypes.E_WALL_TYPE.VERT7 || wallType == ObjectTypes.E_WALL_TYPE.VERT8 ||
			wallType == ObjectTypes.E_WALL_TYPE.VERT9 || wallType == ObjectTypes.E_WALL_TYPE.VERT10 ||
			wallType == ObjectTypes.E_WALL_TYPE.VERT11 || wallType == ObjectTypes.E_WALL_TYPE.VERT12 ||
			wallType == ObjectTypes.E_WALL_TYPE.VERT13 || 

			wallType == ObjectTypes.E_WALL_TYPE.BORD_VERT_L || wallType == ObjectTypes.E_WALL_TYPE.BORD_VERT_R)
		{
			addBoxCollider(new Vector2(getCenterX(), getCenterY() + getFrameCenter().y / 4.0f), 
				new Vector2(getWidth(), getHeight() + getFrameCenter().y / 2));
			setPosite(posite.x, posite.y);
			layerIndex = 21;
			getCollider().material = ResourcesMgr.getResource(ResConfig.WALL_MATERIAL_NAME).physicMaterial;
		}
	}
	
	/// <summary>
	/// The base sprite is released first, then each CTmpPart made by the velcro split.
	/// </summary>
	public override void release()
	{
		base.release();
		for (int i = 0; i < colliders.Count; i++)
			((CTmpPart)colliders[i]).release();
	}

	/// <summary>
	/// Raises the index by one, clamps it at 29, and lets LevelMgr re-place the wall.
	/// </summary>
	public void pushDown()
	{
		layerIndex++;
		if (layerIndex > 29) layerIndex = 29;
		LevelMgr.updateLayer(this);
	}

	/// <summary>
	/// Lowers the index by one, clamps it at 0, and lets LevelMgr re-place the wall.
	/// </summary>
	public void pushUp()
	{
		layerIndex--;
		if (layerIndex < 0) layerIndex = 0;
		LevelMgr.updateLayer(this);
	}

	public ObjectTypes.E_WALL_TYPE getWallType() { return wallType; }

	/// <summary>
	/// The layer is read after create because create assigns its own default layer, which the saved
	/// value must replace. Records with rmsVersion 4 or lower store the layer as a double, and
	/// later ones store it as an int. saveToWriter always writes an int, so saved records follow
	/// the newer layout.
	/// </summary>
	public void create(System.IO.BinaryReader bin, int rmsVersion)
	{
		id = bin.ReadInt32();
		wallType = (ObjectTypes.E_WALL_TYPE)bin.ReadInt32();
		Vector2 posite;
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(id, wallType, posite);
		if (rmsVersion <= 4)
			layerIndex = (int)bin.ReadDouble();
		else
			layerIndex = bin.ReadInt32();
	}

	/// <summary>
	/// The field order must match create(BinaryReader): id, type, x and y multiplied by the scale
	/// factor, then the layer. With a factor of 2, a wall at x 3.5 is written as 7.0.
	/// </summary>
	public void saveToWriter(System.IO.BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)wallType);
		bin.Write(((double)getPositeX() * ResConfig.getScaleKoef()));
		bin.Write(((double)getPositeY() * ResConfig.getScaleKoef()));
		bin.Write(layerIndex);
	}
	public bool isSaveded() { return true; }

	public void enableEdit() { editMode = true; }
	public void disableEdit() { editMode = false; }
	/// <summary>
	/// Only walls that have a collider take part, so corners and crosses are skipped. The wall
	/// rectangle uses the scaled size, while each pad rectangle uses the pad's unscaled size. For
	/// every pad that crosses the wall, the rectangle returned by getInside is kept. A wall with no
	/// crossing pad keeps its single box untouched.
	/// </summary>
	public void onEndConstructLevel()
	{
		if (getCollider() != null)
		{
			ArrayList crosses = new ArrayList();		// всетавленые (случайные) с этой стеной велкрошки
			ArrayList upRects = new ArrayList();
			ArrayList downRects = new ArrayList();
			
			CRect wallRect = new CRect();
			wallRect.x = getPositeX() + getMinX() * getScaleX();
			wallRect.y = getPositeY() + getMinY() * getScaleY();
			wallRect.width = getWidth() * getScaleX();
			wallRect.height = getHeight() * getScaleY();
			
			for (int i = 0; i < LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.VELCRO); i++)
			{
				CVelcro velcro = (CVelcro)LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.VELCRO, i);
				CRect velcroRect = new CRect();
				velcroRect.x = velcro.getPositeX() + velcro.getMinX();
				velcroRect.y = velcro.getPositeY() + velcro.getMinY();
				velcroRect.width = velcro.getWidth();
				velcroRect.height = velcro.getHeight();
				if (wallRect.isCross(velcroRect) == true)
				{
					crosses.Add(wallRect.getInside(velcroRect));
				}
			}
			
			// Once any pad crosses the wall, the wall's single box is switched off and replaced
			// entirely by the CTmpPart pieces built below.
			if (crosses.Count > 0)
			{
				if (isCollidersEnabled())
					disableColliders();
				// Comparing unscaled width with height picks the axis. A wider wall is split along
				// x into an upper and a lower half, and a taller one along y into right and left
				// halves. A pad whose centre has a greater y than the wall's centre line goes to
				// the upper half. Otherwise it goes to the lower half, so a pad exactly on the
				// line goes down.
				if (getWidth() > getHeight())
				{
					for (int i = 0; i < crosses.Count; i++)
					{
						CRect velcroRect = (CRect)crosses[i];
						if (velcroRect.y + velcroRect.height / 2.0f > wallRect.y + wallRect.height / 2.0f)
							upRects.Add(velcroRect);
						else
							downRects.Add(velcroRect);
					}
					crosses = null;
					makeHorizontalVelcros(upRects, true);
					makeHorizontalVelcros(downRects, false);
				}
				else
				{
					for (int i = 0; i < crosses.Count; i++)
					{
						CRect velcroRect = (CRect)crosses[i];
						// For tall walls, upRects holds pads right of the centre line and
						// downRects holds those at or left of it. makeVertecalVelcros takes true
						// for the right half.
						if (velcroRect.x + velcroRect.width / 2.0f > wallRect.x + wallRect.width / 2.0f)
							upRects.Add(velcroRect);
						else
							downRects.Add(velcroRect);
					}
					crosses = null;
					makeVertecalVelcros(upRects, true);
					makeVertecalVelcros(downRects, false);
				}
			}
		}
	}

	public int getId() { return id; }
	public bool isEditing() { return editMode; }
	public int getLayer() { return layerIndex; }
	public CObject2D getObject() { return this; }
	public CTouch getTouch() { return this; }
	public CSwitcher getSwitcher() { return null; }
	public CJoint getJoint() { return null; }
	public void postDraw() { }
	public void onPause() { }
	public void onResume() { }
	
	/// <summary>
	/// Cuts one half of a tall wall into boxes that cover only the stretches between pads. The pads
	/// are first sorted by y with a selection sort that empties blockRects. Ties keep their list
	/// order because only a strictly lower y replaces the current minimum.
	/// </summary>
	private void makeVertecalVelcros(ArrayList blockRects, bool right)
	{
		CRect postRect = new CRect();
		CRect cutRect = new CRect();
		
		CLine lineRes = new CLine();
		
		postRect.x = getPositeX() + getMinX()  * getScaleX();
		postRect.y = getPositeY() +  getMinY()  * getScaleY();
		postRect.width = getWidth() * getScaleX() / 2.0f;
		postRect.height = getHeight() * getScaleY();
		if (right == true)
			postRect.x += postRect.width;
		cutRect = postRect.clone();
		
		// упорядочение
		ArrayList byYArray = new ArrayList();
		while (blockRects.Count > 0)
		{
			int minIndex = -1;
			for (int i = 0; i < blockRects.Count; i++)
			{
				if ( (minIndex < 0) || (((CRect)blockRects[i]).y < ((CRect)blockRects[minIndex]).y) )
					minIndex = i;
			}
			byYArray.Add(blockRects[minIndex]);
			blockRects.RemoveAt(minIndex);
		}
		
		for (int i = 0; i < byYArray.Count; i++)
		{
			// lineRes is the span that CLine.getInside returns for this pad against the half's
			// span. The gap from the cursor up to where that span starts becomes a box only when
			// its height is positive, so touching or overlapping pads add nothing.
			lineRes = CLine.getInside(new CLine(postRect.y, postRect.height), new CLine(((CRect)byYArray[i]).y, ((CRect)byYArray[i]).height));
			cutRect.x = postRect.x;
			cutRect.width = postRect.width;
			cutRect.height = lineRes.x - cutRect.y;
			if (cutRect.height > 0.0f)
			{
				CTmpPart tmpPart = new CTmpPart();
				tmpPart.enableGameObject();
				tmpPart.enableColliders();
				// The box centre is offset by half its size, and the part is positioned at the
				// gap's lower corner, so the box runs from cutRect.y to cutRect.y plus its height.
				tmpPart.addBoxCollider(new Vector2(cutRect.width / 2.0f, cutRect.height / 2.0f), new Vector2(cutRect.width, cutRect.height));
				tmpPart.setPosite(cutRect.x, cutRect.y);
				colliders.Add(tmpPart);
			}
			
			// The cursor never moves back, so a pad within an earlier, longer one leaves the
			// longer pad's gap open.
			cutRect.y = Mathf.Max(cutRect.y, lineRes.x + lineRes.width);
		}
		// Whatever lies between the last pad and the end of the half becomes the final box. With
		// an empty list, this single box covers the whole half.
		cutRect.height = postRect.y + postRect.height - cutRect.y;
		if (cutRect.height > 0.0f)
		{
			CTmpPart tmpPart = new CTmpPart();
			tmpPart.enableGameObject();
			tmpPart.enableColliders();
			tmpPart.addBoxCollider(new Vector2(cutRect.width / 2.0f, cutRect.height / 2.0f), new Vector2(cutRect.width, cutRect.height));
			tmpPart.setPosite(cutRect.x, cutRect.y);
			colliders.Add(tmpPart);
		}
	}
	
	/// <summary>
	/// Does the same cutting along x for the upper or lower half of a wide wall. For a half running
	/// from x 0 to 10 with pads at 2 to 4 and 6 to 7, the boxes made are 0 to 2 and 4 to 6, then 7
	/// to 10 after the loop. With overlapping pads at 2 to 5 and 4 to 7, the second gap has width
	/// -1 and is skipped, and the cursor moves to 7.
	/// </summary>
	private void makeHorizontalVelcros(ArrayList blockRects, bool up)
	{
		CRect postRect = new CRect();
		CRect cutRect = new CRect();
		
		CLine lineRes = new CLine();
		
		postRect.x = getPositeX() + getMinX()  * getScaleX();
		postRect.y = getPositeY() +  getMinY()  * getScaleY();
		postRect.width = getWidth() * getScaleX();
		postRect.height = getHeight() * getScaleY() / 2.0f;
		// The upper half starts at the wall's midpoint, and the lower half keeps the wall's own
		// bottom.
		if (up == true)
			postRect.y += postRect.height;
		cutRect = postRect.clone();
		
		// упорядочение
		ArrayList byXArray = new ArrayList();
		while (blockRects.Count > 0)
		{
			int minIndex = -1;
			for (int i = 0; i < blockRects.Count; i++)
			{
				if ( (minIndex < 0) || (((CRect)blockRects[i]).x < ((CRect)blockRects[minIndex]).x) )
					minIndex = i;
			}
			byXArray.Add(blockRects[minIndex]);
			blockRects.RemoveAt(minIndex);
		}
		
		for (int i = 0; i < byXArray.Count; i++)
		{
			lineRes = CLine.getInside(new CLine(postRect.x, postRect.width), new CLine(((CRect)byXArray[i]).x, ((CRect)byXArray[i]).width));
			cutRect.y = postRect.y;
			// The cursor is cutRect.x, which starts at the half's left edge because cutRect was
			// cloned from postRect.
			cutRect.width = lineRes.x - cutRect.x;
			cutRect.height = postRect.height;
			if (cutRect.width > 0.0f)
			{
				CTmpPart tmpPart = new CTmpPart();
				tmpPart.enableGameObject();
				tmpPart.enableColliders();
				tmpPart.addBoxCollider(new Vector2(cutRect.width / 2.0f, cutRect.height / 2.0f), new Vector2(cutRect.width, cutRect.height));
				tmpPart.setPosite(cutRect.x, cutRect.y);
				colliders.Add(tmpPart);
			}
			
			cutRect.x = Mathf.Max(cutRect.x, lineRes.x + lineRes.width);
		}
		// Whatever lies between the last pad and the right end of the half becomes the final box.
		// With an empty list, it covers the whole half.
		cutRect.width = postRect.x + postRect.width - cutRect.x;
		if (cutRect.width > 0.0f)
		{
			CTmpPart tmpPart = new CTmpPart();
			tmpPart.enableGameObject();
			tmpPart.enableColliders();
			tmpPart.addBoxCollider(new Vector2(cutRect.width / 2.0f, cutRect.height / 2.0f), new Vector2(cutRect.width, cutRect.height));
			tmpPart.setPosite(cutRect.x, cutRect.y);
			colliders.Add(tmpPart);
		}
	}
}
