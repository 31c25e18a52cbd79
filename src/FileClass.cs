/*
 * Saves an int array as one tab-separated ASCII line under persistentDataPath. The line starts
 * with the check value iHash0 and is masked by XOR with a byte stream from a linear congruential
 * generator seeded with iHash1. One routine, getEncodeData, both masks and unmasks, because the
 * generator is reseeded on every call and XOR applied twice restores the input. LoadItemDatas
 * returns null when the file is missing or its first field does not match iHash0.
 */
using UnityEngine;

public class FileClass : MonoBehaviour {
	
	int iHash0 = 142401;
	ulong iHash1 = 834285893;
	string sGameFilename = "Savedata.dat";

	/// <summary>
	/// Static, so the generator state is shared by every FileClass. Each getEncodeData call reseeds
	/// it before use.
	/// </summary>
	static ulong				next = 1;

	void KT_keyInitKey(ulong seed)
	{
		next = seed;
	}

	int KT_keyGetInt16()
	{
		// The ulong arithmetic wraps modulo 2^64. Bits 16 to 30 are returned, giving 0 to 32767.
		// From seed 1: next = 2745024, and 2745024 >> 16 = 41.
		next = (next * 214013 + 2531011);
		return (int)(next >> 16) & 0x7FFF;
	}

	string getPath(string filename)
	{	
		string sDocPath = Application.persistentDataPath;
		return sDocPath + "/" + filename;
	}

	public string getGameFilename()
	{
		return sGameFilename;
	}

	byte[] getEncodeData(byte[] data)
	{
		byte[] endata = new byte[data.Length];
		
		// Reseeding here gives every call the same keystream, which is what lets this routine also
		// decode.
		KT_keyInitKey( iHash1 );
		for (int i = 0 ; i < data.Length ; i++) {
			byte d = data[i];
			// Keeps the low 8 bits as the mask for one byte.
			short r = (short)(KT_keyGetInt16() % 256 );
			d = (byte)(d^r);
			endata[i] = d;
		}
		return endata;
	}
	
	//ファイルの存在チェック
	public bool isFileExists( string filename )
	{
		return System.IO.File.Exists( getPath( filename ) );
	}
	
	//１)バイナリファイル書き込み
	//data : byte type
	public bool writeFile( string filename, byte[] data )
	{
		//getPath
		string filepath;

		//--データをバイナリ形式でファイルにセーブ
		filepath 	= getPath( filename );
		System.IO.File.WriteAllBytes( filepath , data );							
		
		return true;
	}
	
	//２)バイナリファイル書き込み（暗号あり）
	//sDatas : string type
	public bool writeFileAscEnc( string filename, string sDatas )
	{
		byte[] data = System.Text.Encoding.ASCII.GetBytes (sDatas);
		//getPath
		string filepath;
		
		//--データをバイナリ形式でファイルにセーブ
		filepath 	= getPath( filename );
		System.IO.File.WriteAllBytes( filepath , getEncodeData( data ) );							
		
		return true;
	}
	
	//１)バイナリファイル読み込み
	public byte [] readFile( string filename )
	{
		//getPath
		string filepath;
		
		//--セーブしたファイルをバイナリ形式で読み込み
		filepath = getPath( filename );
		return System.IO.File.ReadAllBytes( filepath );
	}
	
	//２)バイナリファイル読み込み（暗号あり）
	//sDatas : string type
	public string readFileAscDec( string filename )
	{
		//getPath
		string filepath;
		
		//--セーブしたファイルをバイナリ形式で読み込み
		filepath = getPath( filename );
		byte[] data = System.IO.File.ReadAllBytes(filepath);

		string sOut = System.Text.Encoding.ASCII.GetString (getEncodeData(data));

		return sOut;
	}

	//データロード
	public int[] LoadItemDatas()
	{
		int[] datas = null;

		bool bFlag = false;
		string sFilename = getGameFilename();
		if(isFileExists(sFilename))
		{
			string sData = readFileAscDec(sFilename);
			// Splits on the tab character, the separator written by SaveItemDatas.
			string[] sFields =  sData.Split("\t"[0]);
			
			// 検証用ハッシュ検査
			// A first field that is not a number leaves iHash at 0, a mismatch.
			int iHash;
			int.TryParse(sFields[0], out iHash);
			// A mismatch rejects the whole file, and null is returned instead of partial data.
			if(iHash0==iHash)
			{
				// The first field is the check value, so a line of three fields yields two ints.
				int iDataLength = sFields.Length-1;
				datas = new int[iDataLength];
				for(int i=0;i<iDataLength;i++)
				{
					// A damaged value reads as 0.
					int.TryParse(sFields[i+1], out datas[i]);
				}
			}
			else
			{	// データ異常
				bFlag = true;
			}
		}
		else
		{
			bFlag = true;
		}

		if(bFlag){
			Debug.Log("Game data not exist ver item");
		}

		// Null here covers both a missing file and a failed check, and DataManager then writes
		// defaults.
		return datas;
	}

	public void SaveItemDatas( int[] datas )
	{		
		string sFilename = getGameFilename();
		string sDataSplit = "\t";
		
		string sMainData = "";
		
		// 検証用
		sMainData += iHash0.ToString() + sDataSplit;
		
		// Tabs go only between values, so the line ends with the last number and has no trailing
		// separator.
		for(int iCnt=0;iCnt<datas.Length;iCnt++)
		{
			sMainData += datas[iCnt].ToString();
			if( iCnt < datas.Length-1){
				sMainData += sDataSplit;
			}
		}
		
		sMainData.TrimEnd(new char[]{'\t'});
		
		writeFileAscEnc( sFilename , sMainData );
	}	
}
