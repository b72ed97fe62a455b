/*
 * EpisodeData holds one episode script as rows keyed by index, read by column position from a text
 * table. Each row names sounds, character and face sprites, a background and CG images, and its
 * properties resolve these through SoundData and ImgData when read. EpisodeDefined is a static
 * table of episodes keyed by define. Loading it reads each row and immediately loads that row's
 * own EpisodeData from "Table/" plus its tablePath column. Both loaders clear their table first
 * and stop at the first exception, logging it and keeping the rows already added.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using _load;
using _util;

namespace _table
{
	public class EpisodeData
	{
		public class Data
		{
			public int			index;
			public int			define;
			public int			sequence;
			public string		name	 				= string.Empty;
			public int			string_index;
			public string		voice 					= string.Empty	;
			public string		soundBGM				= string.Empty;
			public string		soundSE					= string.Empty;
			public string		center_character		= string.Empty;
			public string		center_face_1			= string.Empty;
			public string		center_face_2			= string.Empty;
			public string		side_L_character		= string.Empty;
			public string		side_L_face				= string.Empty;
			public string		side_R_character		= string.Empty;
			public string		side_R_face				= string.Empty;
			public string		fadeinout_define		= string.Empty;
			public float		effect_sec;
			public string		pathBG					= string.Empty;
			public string		pathCG					= string.Empty;
			public string		pathCG2					= string.Empty;

			/// <summary>
			/// Empty sound names give null without a lookup, while the sprite properties below pass
			/// their names to ImgData unchecked.
			/// </summary>
			public AudioClip audioVoice
			{
				get
				{
					return voice.Length==0?null:SoundData.GetAudio(voice);
				}
			}
			public AudioClip audioBGM
			{
				get
				{
					return soundBGM.Length==0?null:SoundData.GetAudio(soundBGM);
				}
			}
			public AudioClip audioSE
			{
				get
				{
					return soundSE.Length==0?null:SoundData.GetAudio(soundSE);
				}
			}

			public Sprite spriteCharacter
			{
				get
				{
					return ImgData.GetSprite(center_character);
				}
			}

			public Sprite spriteFace1
			{
				get
				{
					return ImgData.GetSprite(center_face_1);
				}
			}
			
			public Sprite spriteFace2
			{
				get
				{
					return ImgData.GetSprite(center_face_2);
				}
			}
			
			public Sprite spriteSideLCharacter
			{
				get
				{
					return ImgData.GetSprite(side_L_character);
				}
			}
			
			public Sprite spriteSideLFace
			{
				get
				{
					return ImgData.GetSprite(side_L_face);
				}
			}

			public Sprite spriteSideRCharacter
			{
				get
				{
					return ImgData.GetSprite(side_R_character);
				}
			}
			
			public Sprite spriteSideRFace
			{
				get
				{
					return ImgData.GetSprite(side_R_face);
				}
			}

			public Sprite spriteBG
			{
				get
				{
					return ImgData.GetSpriteBG(pathBG);
				}
			}

			public Sprite spriteCG
			{
				get
				{
					return ImgData.GetSprite(pathCG);
				}
			}

			public Sprite spriteCG2
			{
				get
				{
					return ImgData.GetSprite(pathCG2);
				}
			}
		}
		
		// table by "index"
		private Dictionary<int,Data> table = new Dictionary<int, Data>();

		public bool isdata
		{
			get{return table.Count>0;}
		}

		// init
		public void Init ()
		{
			table.Clear();
		}
		
		// load
		public void Load ( string path )
		{
			TextAsset text = Resources.Load<TextAsset>( path );
			Load(text);
		}
		
		public void Load ( TextAsset text )
		{
			Init();
			try{
				if(text==null)
					throw new Exception("text=null : ");

				LoadScript scriptfile = new LoadAssetScript(text);
				string[] chk_str = null;
				while( scriptfile != null && scriptfile.ReadLine(ref chk_str) )
				{
					// Fields through effect_sec are read by position, so rows under seventeen columns
					// are skipped.
					if(chk_str.Length <17){
						continue;
					}
					
					int j = 0;
					Data t = new Data();
					
					t.index					= int.Parse(chk_str[j++]);
					t.define				= int.Parse(chk_str[j++]);
					t.sequence				= int.Parse(chk_str[j++]);
					t.name					= chk_str[j++];
					t.string_index			= int.Parse(chk_str[j++]);
					t.voice					= chk_str[j++];
					t.soundBGM				= chk_str[j++];
					t.soundSE				= chk_str[j++];
					t.center_character		= chk_str[j++];
					t.center_face_1			= chk_str[j++];
					t.center_face_2			= chk_str[j++];
					t.side_L_character		= chk_str[j++];
					t.side_L_face			= chk_str[j++];
					t.side_R_character		= chk_str[j++];
					t.side_R_face			= chk_str[j++];
					t.fadeinout_define		= chk_str[j++];
					
					// An empty column leaves effect_sec at its default 0, and text that does not
					// parse as a float also yields 0.
					if(chk_str[j].Length>0)
					{
						float f=0f;
						if(float.TryParse(chk_str[j], out f))
							t.effect_sec = f;
						else
							t.effect_sec = 0f;
					}
					// Advanced even when the column was empty, so pathBG is always read from the
					// next column.
					j++;

					// The background and CG columns are optional, so a row of exactly seventeen
					// columns keeps both paths empty.
					if(j < chk_str.Length)
						t.pathBG				= chk_str[j++];
					if(j < chk_str.Length)
					{
						t.pathCG = chk_str[j++];
						// A CG name ending in "02" is split: "cg_a02" gives pathCG "cg_a01" and
						// pathCG2 "cg_a02". Other endings are kept as is.
						int cgtype; int.TryParse(t.pathCG.Length<2?"":t.pathCG.Substring(t.pathCG.Length-2), out cgtype);
						if(cgtype==2)
						{
							t.pathCG2 = t.pathCG;
							t.pathCG  = t.pathCG.Substring(0,t.pathCG.Length-2)+ "01";
						}
					}

					// A duplicate index throws here, and the catch logs it, ending the load with
					// the earlier rows kept.
					table.Add(t.index, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("EpisodeData Load erro : "+e.Message);
			}
		}
		
		public Data GetData ( int index )
		{
			return table.ContainsKey(index)?table[index]:null;
		}
		
		/// <summary>
		/// Copies every row into a new array in the dictionary's enumeration order, with no sorting
		/// applied.
		/// </summary>
		public Data[] GetDatas ()
		{
			List<Data> buf = new List<Data>();
			foreach(var pair in table)
			{
				Data t = pair.Value;
				buf.Add(t);
			}
			return buf.ToArray();
		}
		/// <summary>
		/// The same copy, limited to rows whose define column equals the argument; no match gives
		/// an empty array.
		/// </summary>
		public Data[] GetDatas ( int define )
		{
			List<Data> buf = new List<Data>();
			foreach(var pair in table)
			{
				Data t = pair.Value;
				if(t.define == define)
					buf.Add(t);
			}
			return buf.ToArray();
		}
	}

	public class EpisodeDefined
	{
		public class Data
		{
			public int			index;
			public int			define;
			public string		title					= string.Empty;
			public string		character				= string.Empty;
			public int			open_level;
			public string		tablePath		 		= string.Empty;
			
			public EpisodeData	episodeData				= new EpisodeData();
		}
		
		// table by "define"
		private static Dictionary<int,Data> table = new Dictionary<int, Data>();
		private static int index = 0;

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
			Load("Table/episode_define");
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
					if(chk_str.Length <6){
						continue;
					}
					
					int j = 0;
					Data t = new Data();
					
					t.index					= int.Parse(chk_str[j++]);
					t.define				= int.Parse(chk_str[j++]);
					t.title					= chk_str[j++];
					t.character				= chk_str[j++];
					t.open_level			= int.Parse(chk_str[j++]);
					t.tablePath				= chk_str[j++];

					// lastIndex reports this running maximum, and Init does not reset it.
					if(index < t.index)
						index = t.index;

					// A missing episode table resource is logged inside EpisodeData.Load and
					// leaves that episode empty, so GetDatas omits it.
					t.episodeData.Load("Table/"+t.tablePath);
					
					// Keyed by define rather than index, so a repeated define throws and stops the
					// outer load.
					table.Add(t.define, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("EpisodeDefined Load erro : "+e.Message);
			}
		}
		
		/// <summary>
		/// A linear scan that returns the first row matching both character and open_level in
		/// enumeration order, or null.
		/// </summary>
		public static Data GetData ( string character, int open_level )
		{
			Data find = null;
			foreach(var pair in table)
			{
				if(pair.Value.character==character &&
				   pair.Value.open_level==open_level){
					find = pair.Value;
					break;
				}
			}
			return find;
		}

		public static Data GetData ( int define )
		{
			return table.ContainsKey(define)?table[define]:null;
		}
		
		/// <summary>
		/// Returns only episodes whose script loaded at least one row.
		/// </summary>
		public static Data[] GetDatas ()
		{
			List<Data> buf = new List<Data>();
			foreach(var pair in table)
			{
				Data t = pair.Value;
				if(t.episodeData.isdata)
					buf.Add(t);
			}
			return buf.ToArray();
		}
	}
}
