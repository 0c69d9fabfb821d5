/*
 * Holds a sprite's frames and animation tables and turns them into meshes cut from a named
 * texture. createMeshes builds and caches one mesh per frame for each transform. The cache is a
 * jagged array indexed by transform, and releaseMeshes destroys everything in it. The buildMesh
 * methods return new meshes that are not cached and belong to the caller.
 */
using UnityEngine;

public class SpriteData
{
	public Spriter.SSpriteFrame[]	frames;
	public int[][]					animates;
	public float[]					animatesTime;
	
	Mesh[][]						meshes;
	
	public void createMeshes(string textureFileName, Spriter.E_TRANSFORM trans)
	{
		// The outer array is created lazily, sized by E_TRANSFORM.COUNT, and its slots are filled
		// one transform at a time.
		if(meshes == null)
			meshes = new Mesh[(int)Spriter.E_TRANSFORM.COUNT][];
	
		if(meshes[(int)trans] == null)
		{
			RszTexture tex = ResourcesMgr.getResource(textureFileName).texture;
			if(tex == null)
			{
				Debugger.addError("Sprite texture not found - '" + textureFileName + "'");
				// When the texture is missing, the slot stays null, so meshesIsExist(trans) keeps
				// returning false.
				return;
			}
	
			meshes[(int)trans] = new Mesh[frames.Length];
			for(int i = 0; i < meshes[(int)trans].Length; i ++)
			{
				meshes[(int)trans][i]    = new Mesh();
				// Each cached mesh uses a 2x2 grid. The last flag is true only for the NONE
				// transform.
				Spriter.buildMeshNxN(ref meshes[(int)trans][i], tex, frames[i], 2, trans, (trans == Spriter.E_TRANSFORM.NONE) ? true : false); 
			}
		}
		else
		{
			// A repeated call for an already built transform leaves the existing meshes in place.
			Debugger.addError("Sprite already have meshes"); 
		}
	}
	
	public bool meshesIsExist()
	{
		// Returns true as soon as the outer array exists, even if no slot is filled, for example
		// after a first createMeshes call that failed to find its texture.
		return (meshes == null) ? false : true; 
	}
	
	public bool meshesIsExist(Spriter.E_TRANSFORM trans)
	{
		if(meshes == null)
			return false;
			
		return (meshes[(int)trans] == null) ? false : true; 
	}
	
	public void releaseMeshes()
	{
		if(meshes == null)
		{
			Debugger.addError("Meshes not created"); 
		}
		else
		{
			// Every mesh in every filled slot is destroyed and the whole array is dropped, so the
			// next createMeshes rebuilds from nothing.
			for(int j = 0; j < meshes.Length; j ++)
			{
				if(meshes[j] != null)
				{
					for(int i = 0; i < meshes[j].Length; i ++)
						GameObject.DestroyImmediate(meshes[j][i]);
				}
			}
			
			meshes = null;
		}
	}
	
	public Mesh[] getMeshes(Spriter.E_TRANSFORM trans)
	{
		// Returns null for a transform that has not been built. Before any createMeshes call the
		// outer array itself is null, so check meshesIsExist(trans) first.
		return meshes[(int)trans];
	}
	
	/// <summary>
	/// Builds one uncached mesh with an n x n grid for the given frame index, or returns null if
	/// the texture is missing. releaseMeshes never touches it.
	/// </summary>
	public Mesh buildMeshNxN(string textureFileName, int frame, int n)
	{
		Mesh mesh = null;
		RszTexture tex = ResourcesMgr.getResource(textureFileName).texture;
		if(tex == null)
		{
			Debugger.addError("Sprite texture not found - '" + textureFileName + "'");
		}
		else
		{
			mesh = new Mesh();
			Spriter.buildMeshNxN(ref mesh, tex, frames[frame], n);
		}
		
		return mesh;
	}
	
	public Mesh[] buildMeshesNxN(string textureFileName, int n)
	{
		Mesh[] meshes = null;
		RszTexture tex = ResourcesMgr.getResource(textureFileName).texture;
		if(tex == null)
		{
			Debugger.addError("Sprite texture not found - '" + textureFileName + "'");
		}
		else
		{
			meshes = new Mesh[frames.Length];
			for(int i = 0; i < meshes.Length; i ++)
			{
				meshes[i] = new Mesh();
				Spriter.buildMeshNxN(ref meshes[i], tex, frames[i], n);
			}
		}
		
		return meshes;
	}
	
	public Mesh[] buildEqualedMeshesNxN(string textureFileName, int n)
	{
		Mesh[] meshes = null;
		RszTexture tex = ResourcesMgr.getResource(textureFileName).texture;
		if(tex == null)
		{
			Debugger.addError("Sprite texture not found - '" + textureFileName + "'");
		}
		else
		{
			meshes = new Mesh[frames.Length];
			for(int i = 0; i < meshes.Length; i ++)
			{
				meshes[i] = new Mesh();
				Spriter.buildEqualedMeshNxN(ref meshes[i], tex, frames[i], n);
			}
		}
		
		return meshes;
	}
}
