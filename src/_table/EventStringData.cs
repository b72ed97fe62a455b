/*
 * EventStringData loads the event string table in the same way as the other string tables: a
 * leading integer index, then text columns with trailing blanks removed, which GetString joins
 * with newlines. EventDefined is a static list of events keyed by index. Each of its rows carries
 * a title and a table path, and that path's episode script is loaded into the row's own
 * EpisodeData during the outer load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using _load;
using _util;

namespace _table
{
	public class EventStringData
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
			Load("Table/event_string_table");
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
					// A row whose first column is empty is skipped instead of failing in
					// int.Parse.
					if(chk_str[j].Length==0)
						continue;
					
					Data t = new Data();
					
					t.index = int.Parse(chk_str[j++]);
					
					// For example, columns "7","","" trim to idxmax 1, so texts is empty and
					// GetString(7) returns an empty string.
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
					// A repeated index throws, and the catch logs it and keeps the rows already
					// added.
					table.Add(t.index, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("EventStringData Load erro : "+e.Message);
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

		/// <summary>
		/// An unknown index and empty texts both yield an empty string, so the result cannot tell
		/// them apart.
		/// </summary>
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

	public class EventDefined
	{
		public class Data
		{
			public int			index;
			public string		title					= string.Empty;
			public string		tablePath		 		= string.Empty;
			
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
			Load("Table/event_define");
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
					t.title					= chk_str[j++];
					t.tablePath				= chk_str[j++];
					
					// A nested load from "Table/" plus tablePath; a missing resource leaves this
					// event's episodeData empty.
					t.episodeData.Load("Table/"+t.tablePath);

					table.Add(t.index, t);
				}
				
				scriptfile.Close();
			}catch(Exception e){
				UDebug.Log("EventDefined Load erro : "+e.Message);
			}
		}

		public static Data GetData ( int index )
		{
			return table.ContainsKey(index)?table[index]:null;
		}
		
		/// <summary>
		/// Events whose script has no rows are left out of the array.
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
