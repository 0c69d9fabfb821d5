/*
 * Keeps a raw byte blob and some status flags as static fields. load_cache reads the blob whole
 * from a save file, and save_cache writes it back byte for byte. init resets the flags and raises
 * them once a partner-specific date has passed.
 */
using System;
using System.IO;
using UnityEngine;

public class Reklama
{
	public static bool ENABLED		= false;
	public static byte[] bytes1;
	
	public static WWW www0;
	
    public static string url_pr;
    public static string url_dir;
    public static bool is_done	= false;
    public static bool is_now	= false;
    public static int wide;
	
    public static int cache_load		= 0;
    private static string bundleVersion;

    public static void process()
    {
    }
	
	public static void start()
	{
	}
	
    public static void load_cache()
    {
        string path0 = "reklama.dat";
        if (File.Exists(Platform.getSavePath() + "/" + path0))
        {
            try
            {
                using FileStream file = File.Open(Platform.getSavePath() + "/" + path0, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(file);
                // Reads the whole file, so the blob's size is the file's length and no length
                // prefix is stored.
                bytes1	= reader.ReadBytes((int)file.Length);
				
				MonoBehaviour.print("B= "+file.Length+" "+bytes1.Length);
			
                file.Dispose();					
                file.Close();
					
                // A successful load sets cache_load to 1 and marks is_done.
                cache_load = 1;
                is_done = true;
            }
            catch
            {
                Debugger.addError("Error load cache data");
            }
        }
    }
	
    public static void save_cache()
    {
        string path0	= "reklama.dat";
		MonoBehaviour.print("Prep save");
		try
		{
            using FileStream file = File.Open(Platform.getSavePath() + "/" + path0, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(file);
			// BinaryWriter.Write(byte[]) writes the raw bytes with no length, which matches the
			// whole-file read in load_cache. A null bytes1 throws and is caught below.
			writer.Write(bytes1);
			file.Dispose();					
            file.Close();
			
			MonoBehaviour.print("Save= ");
		}
		catch
		{
           Debugger.addError("Error save cache data");
		   MonoBehaviour.print("Error Save");
		}
    }
  
    public static void init()
    {
		cache_load		= 0;
		is_now			= false;
		
		bool use_it = true;
        // is_now and is_done are set only after the local time passes
        // PublicRelations.getPiarTDDate(). If it has not passed, is_done keeps its earlier value.
        if(System.DateTime.Now > PublicRelations.getPiarTDDate())
		{
			if(use_it)
			{
				is_now				= true;
	            is_done				= true;
			}
		}
	}
}
