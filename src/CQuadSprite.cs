using UnityEngine;

/// <summary>
/// The concrete sprite. Either a Spriter sprite (.bin + texture, both cached by ResourcesMgr)
/// drawn with the sprite data's shared mesh set for the chosen transform, or one rectangle of a
/// texture drawn with a mesh of its own.
/// </summary>
public class CQuadSprite : CAnimateSprite
{
	public string textureFileName;

	private string spriteFileName;
	private SpriteData spriteData;
	private RszTexture texture;
	private Spriter.E_TRANSFORM spriteTransform;
	private Mesh[] meshes;
	private Mesh ownMesh;

	//!
	public CQuadSprite()
	{
		spriteData = null;
		texture = null;
		spriteTransform = Spriter.E_TRANSFORM.NONE;
		meshes = null;
		ownMesh = null;
	}

	/// <summary>
	/// Only the own mesh of createOneSource is destroyed. The sprite meshes belong to the sprite
	/// data, and ResourcesMgr destroys them when the file leaves the cache.
	/// </summary>
	public override void release()
	{
		releaseOwnMesh();
		meshes = null;
		spriteData = null;
		texture = null;
		base.release();
	}

	//! загрузка спрайта из кэша ResourcesMgr
	public void createFromFiles(string _spriteFileName, string _textureFileName)
	{
		createFromFiles(_spriteFileName, _textureFileName, Spriter.E_TRANSFORM.NONE);
	}

	/// <summary>
	/// Both files must be in the ResourcesMgr cache (the " -bilinear" suffix does not matter for
	/// the lookup). The animations come from the file; the sprite starts at frame 0, so it can be
	/// measured at once.
	/// </summary>
	public void createFromFiles(string _spriteFileName, string _textureFileName, Spriter.E_TRANSFORM _transform)
	{
		releaseOwnMesh();
		spriteFileName = _spriteFileName;
		textureFileName = _textureFileName;
		spriteData = ResourcesMgr.getResource(spriteFileName).sprite;
		texture = ResourcesMgr.getResource(textureFileName).texture;

		setTransform(_transform);

		if (spriteData.animates != null && spriteData.animates.Length > 0)
		{
			setAnimates(spriteData.animates, spriteData.animatesTime);
		}
		setFrame(0);
	}

	//! вся текстура одним кадром
	public void createOneSource(RszTexture _texture)
	{
		createOneSource(_texture, new Rect(0, 0, _texture.orignWidth, _texture.orignHeight));
	}

	/// <summary>
	/// One frame showing the source rectangle of the texture (pixels, as in the sprite files),
	/// with its origin at the bottom-left corner. The mesh is this object's own; a repeated call
	/// replaces it.
	/// </summary>
	public void createOneSource(RszTexture _texture, Rect source)
	{
		releaseOwnMesh();
		spriteFileName = null;
		textureFileName = null;
		spriteData = null;
		texture = _texture;
		spriteTransform = Spriter.E_TRANSFORM.NONE;

		ownMesh = new Mesh();
		Spriter.buildMeshNxN(ref ownMesh, texture, new Spriter.SSpriteFrame(new CRect(source.x, source.y, source.width, source.height)), 2);
		meshes = new Mesh[1];
		meshes[0] = ownMesh;
		setFrame(0);
	}

	//!
	public Spriter.E_TRANSFORM getTransform()
	{
		return spriteTransform;
	}

	/// <summary>
	/// Switches to the sprite data's mesh set for the transform, building it on first use. The
	/// frame number stays.
	/// </summary>
	public void setTransform(Spriter.E_TRANSFORM _transform)
	{
		spriteTransform = _transform;
		if (!spriteData.meshesIsExist(spriteTransform))
		{
			spriteData.createMeshes(textureFileName, spriteTransform);
		}
		meshes = spriteData.getMeshes(spriteTransform);
	}

	//! базовая точка текущего кадра из файла спрайта
	public Vector2 getFrameCenter()
	{
		return spriteData.frames[getCurrentFrame()].centerPosite;
	}

	public override int getFramesCount()
	{
		return meshes.Length;
	}

	protected override Mesh getMesh(int index)
	{
		return meshes[index];
	}

	protected override Texture2D getTexture()
	{
		return texture.orignTex;
	}

	private void releaseOwnMesh()
	{
		if (ownMesh != null)
		{
			Object.DestroyImmediate(ownMesh);
			ownMesh = null;
		}
	}
}
