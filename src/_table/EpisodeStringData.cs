/*
 * Loads the episode string table into a static dictionary that maps each row's leading integer
 * index to its remaining columns as text lines. GetString joins those lines with newlines and
 * returns an empty string for an unknown index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using _load;
using _util;

namespace _table
{
	public class EpisodeStringData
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
			Load("Table/episode_string_table");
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
					// Rows with a blank first column are skipped here, so they never reach
					// int.Parse.
					if(chk_str[j].Length==0)
						continue;
					
					Data t = new Data();
					
					t.index = int.Parse(chk_str[j++]);
					
					int idxmax = chk_str.Length;
					// Trims trailing empty columns only: for columns "5","a","","b","","" idxmax
					// ends at 4 and texts are "a","","b".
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
					// A repeated index throws and ends the load through the catch.
					table.Add(t.index, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("EpisodeString Load erro : "+e.Message);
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
}
