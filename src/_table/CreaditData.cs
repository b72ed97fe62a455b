/*
 * Loads the credit table resource into a static dictionary keyed by each row's index and tracks
 * the largest index seen. Every Load clears the table first. Each row gives an index, text and
 * background name, plus an optional BGM name, and these assets are resolved on demand through
 * ImgData and SoundData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using _load;
using _util;

namespace _table
{
	public class CreaditData
	{
		public class Data
		{
			public int			index;
			public string		text					= string.Empty;
			public string		imgBG					= string.Empty;
			public string		soundBGM		 		= string.Empty;

			public Sprite spriteBG
			{
				get
				{
					return ImgData.GetSpriteBG(imgBG);
				}
			}

			public AudioClip audioBGM
			{
				get
				{
					return soundBGM.Length==0?null:SoundData.GetAudio(soundBGM);
				}
			}
		}
		
		// table by "index"
		private static Dictionary<int,Data> table = new Dictionary<int, Data>();
		private static int index = 0;

		public static int Count{
			get{return table.Count;}
		}

		public static int lastIndex
		{
			get{return index;}
		}
		
		// init
		public static void Init ()
		{
			table.Clear();
		}
		
		// load
		public static void Load ()
		{
			Load("Table/creadit_table");
		}
		
		public static void Load ( string path )
		{
			TextAsset text = Resources.Load<TextAsset>( path );
			Load(text);
		}
		
		public static void Load ( TextAsset text )
		{
			Init();
			try{
				LoadScript scriptfile = new LoadAssetScript(text);
				string[] chk_str = null;
				while( scriptfile != null && scriptfile.ReadLine(ref chk_str) )
				{
					// The fourth column, the music, may be left out.
					if(chk_str.Length <3){
						continue;
					}
					
					int j = 0;
					Data t = new Data();
					
					t.index					= int.Parse(chk_str[j++]);
					t.text					= chk_str[j++];
					t.imgBG					= chk_str[j++];
					if(j < chk_str.Length)
						t.soundBGM				= chk_str[j++];
					
					// lastIndex reports this running maximum, and Init does not reset it, so it
					// persists across reloads.
					if(index < t.index)
						index = t.index;

					// A repeated index makes Add throw, and the catch logs it, ending the load
					// with only the earlier rows kept.
					table.Add(t.index, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("MenuDefined Load erro : "+e.Message);
			}
		}

		public static Data GetData ( int index )
		{
			return table.ContainsKey(index)?table[index]:null;
		}
	}
}
