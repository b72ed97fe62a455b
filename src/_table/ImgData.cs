/*
 * Maps image names to Resources paths and loads each Sprite lazily on first access, caching it in
 * its Data entry. Load clears both tables and fills the name table from a text asset of name and
 * path rows. GetSpriteBG builds its own entries on demand under BG/new/.
 */
using System.Collections.Generic;
using UnityEngine;
using _util;
using _load;

namespace _table 
{
	public class ImgData 
	{
		public class Data 
		{
			public string imgName = string.Empty;
			public string path = string.Empty;


			private Sprite _sprite;

			public Sprite sprite
			{
				get
				{
					// Resources.Load runs only while the cached sprite is null, so a path that
					// fails to load is tried again on every access.
					if(_sprite == null)
					{
						_sprite =  Resources.Load<Sprite>(path);
					}
					return _sprite;
				}
			}
		}

		static Dictionary<string , Data> table = new Dictionary<string, Data>();
		static Dictionary<string , Data> tableBG = new Dictionary<string, Data>();

		static public void Init()
		{
			table.Clear();
            tableBG.Clear();
		}

		static public void Load()
		{
			Load("Table/img_table");
		}

		static public void Load(string path)
		{
			TextAsset text = Resources.Load<TextAsset>(path);
			Load (text);
		}

		static public void Load(TextAsset text)
		{
			Init();
			try
			{
				LoadScript script = new LoadAssetScript(text);
				string[] fields = null;
				while(script != null && script.ReadLine(ref fields))
				{			
					// Rows with fewer than two fields are skipped, and any extra fields are
					// ignored.
					if(fields.Length < 2)
					{
						continue;
					}
					int n=0;
					Data data = new Data();
					data.imgName = fields[n++];
					data.path = fields[n++];
					// A repeated name makes Add throw; the catch below logs it, and no later rows
					// are read.
					table.Add(data.imgName , data);
				}
                script.Close();
			}
			catch( System.Exception e)
			{
				UDebug.Log("ImgData Load erro : " + e.Message);
			}
		}

		static public Sprite GetSprite(string sprite)
		{
			Data data = (table.ContainsKey(sprite)) ? table[sprite] : null;
			return (data == null) ? null : data.sprite;
		}
        static public Sprite GetSpriteBG(string sprite)
        {
            Data data = null;
			if (tableBG.ContainsKey(sprite)) {
                data = tableBG[sprite];
            } else {
                data = new Data();
                data.imgName = sprite;
                data.path =  "BG/new/" + sprite;
                tableBG.Add(data.imgName, data);
            }

			return (data == null) ? null : data.sprite;
        }
    }
}
