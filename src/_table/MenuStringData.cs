/*
 * MenuStringData loads the menu string table into index-keyed lines, joined by newlines on
 * request. MenuDefined reads menu rows of index, one-based character number and play-type code
 * into a static table. Its GetDatas filters them by character and type flags, and requires the vip
 * item for VIP matches. MenuData wraps one static EpisodeData loaded from the menu table and
 * filters its rows by define.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using _load;
using _util;

namespace _table
{
	public class MenuStringData
	{
		public class Data
		{
			public int index;
			public string[] texts;
		}
		
		private static Dictionary<int,Data> table = new Dictionary<int, Data>();
		
		public static void Init ()
		{
			table.Clear();
		}
		
		public static void Load ()
		{
			Load("Table/menu_string_table");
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
				if(text==null)
					throw new Exception("text=null");
				
				LoadScript scriptfile = new LoadAssetScript(text);
				string[] chk_str = null;
				while( scriptfile != null && scriptfile.ReadLine(ref chk_str) )
				{
					if(chk_str.Length <2){
						continue;
					}
					
					int j = 0;
					if(chk_str[j].Length==0)
						continue;
					
					Data t = new Data();
					
					t.index = int.Parse(chk_str[j++]);
					
					// Trailing empty columns are dropped while inner blanks stay, so each stored
					// line keeps its position.
					int idxmax = chk_str.Length;
					for(int i=chk_str.Length-1; i>=0 ;i--)
					{
						if(chk_str[i].Length>0)
							break;
						idxmax--;
					}
					
					List<string> buf = new List<string>();
					while(j<idxmax)
					{
						buf.Add(chk_str[j]);
						j++;
					}
					
					t.texts = buf.ToArray();
					table.Add(t.index, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("MenuStringData Load erro : "+e.Message);
			}
		}
		
		public static Data GetData ( int index )
		{
			return table.ContainsKey(index)?table[index]:null;
		}

		public static string[] GetStrings ( int index )
		{
			Data data = GetData(index);
			return data==null?null:data.texts;
		}

		public static string GetString ( int index )
		{
			string[] strs = GetStrings(index);
			string ret = string.Empty;
			if(strs!=null && strs.Length>0)
			{
				foreach(string s in strs)
				{
					if(ret.Length==0)
						ret = s;
					else
						ret += "\n"+s;
				}
			}
			
			return ret;
		}
	}

	public class MenuDefined
	{
		/// <summary>
		/// The values are distinct bits, so a query can combine types; for example, NORMAL | VIP
		/// equals 6.
		/// </summary>
		public enum PLAY_TYPE
		{
			ONE		= 1,
			NORMAL	= 2,
			VIP		= 4,
		}

		public class Data
		{
			public int			index;
			public int			character_idx;
			public PLAY_TYPE	type			 		= PLAY_TYPE.ONE;
			
			public EpisodeData	episodeData				= new EpisodeData();
		}
		
		// table by "index"
		private static Dictionary<int,Data> table = new Dictionary<int, Data>();
		
		// init
		public static void Init ()
		{
			table.Clear();
		}
		
		// load
		public static void Load ()
		{
			Load("Table/menu_define");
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
					if(chk_str.Length <3){
						continue;
					}
					
					int j = 0;
					Data t = new Data();
					
					t.index					= int.Parse(chk_str[j++]);
					// The table's character number is one-based, so a column value of 1 is stored
					// as 0.
					t.character_idx			= int.Parse(chk_str[j++])-1;
					int n					= int.Parse(chk_str[j++]);
					// Code 0 maps to ONE, 2 maps to VIP, and every other value, including 1, maps
					// to NORMAL.
					t.type					= n==0?PLAY_TYPE.ONE:
											  n==2?PLAY_TYPE.VIP :
											  	   PLAY_TYPE.NORMAL;
					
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
		
		public static Data[] GetDatas ( int character_idx, PLAY_TYPE type )
		{
			List<Data> buf = new List<Data>();
			foreach(var pair in table)
			{
				Data t = pair.Value;
				// For example, a VIP row queried with NORMAL | VIP gives 4 & 6 = 4 and matches,
				// while a NORMAL row queried with ONE gives 2 & 1 = 0 and is skipped.
				PLAY_TYPE n = (t.type & type);
				if(t.character_idx==character_idx &&
				   n>0)
				{
					// The vip item is checked only when the matched bits include VIP, so non-VIP
					// matches never consult ItemManager.
					if(((n & PLAY_TYPE.VIP)==0)
					   ||InstanceComponent<ItemManager>.Instance.IsItem(_enum.E_ITEM_TYPE.vip))
						buf.Add(t);
				}
			}
			return buf.ToArray();
		}
	}

	public class MenuData
	{
		private static EpisodeData episode = new EpisodeData();

		public static void Load ()
		{
			Load("Table/menu_table");
		}
		
		public static void Load ( string path )
		{
			// EpisodeData.Load clears its table first, so a second Load replaces the menu rows.
			episode.Load(path);
		}
		
		public static EpisodeData.Data[] GetDatas ( int define )
		{
			return episode.GetDatas(define);
		}
	}
}
