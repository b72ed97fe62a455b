using System.IO;
using UnityEngine;

namespace _load
{
	/// <summary>
	/// Reads a table's text line by line; each line gives its comma-separated fields.
	/// </summary>
	public class LoadScript
	{
		StringReader reader;

		public LoadScript ( string text )
		{
			reader = new StringReader(text);
		}

		// Lines end with "\n" or "\r\n"; an empty line gives one empty field. False at the end.
		public bool ReadLine ( ref string[] fields )
		{
			string line = reader.ReadLine();
			if(line==null)
				return false;
			fields = line.Split(',');
			return true;
		}

		public void Close ()
		{
			reader.Dispose();
		}
	}

	public class LoadAssetScript : LoadScript
	{
		public LoadAssetScript ( TextAsset asset ) : base(asset.text)
		{
		}
	}
}
