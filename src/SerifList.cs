using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One script: a SerifInfo a line of a text asset, its fields separated by tabs: Name, Message, AnimationIndex,
/// BGFileName, GetPoint, CharaRenderEnable.
/// </summary>
public class SerifList
{
    public List<SerifInfo> serifInfoList = new List<SerifInfo>();

    public void Load( string path )
    {
        serifInfoList.Clear();
        foreach( string line in Resources.Load<TextAsset>( path ).text.Split( '\n' ) )
        {
            if( line.Trim().Length == 0 ) continue;

            string[] fields = line.TrimEnd( '\r' ).Split( '\t' );

            SerifInfo info = SerifInfo.Create( fields[0], fields[1] );
            info.AnimationIndex = int.Parse( fields[2] );
            info.BGFileName = fields[3];
            info.GetPoint = int.Parse( fields[4] );
            info.CharaRenderEnable = int.Parse( fields[5] );
            serifInfoList.Add( info );
        }
    }

    /// <summary>
    /// Keeps one line of the script, picked at random.
    /// </summary>
    public void LoadRandom( string path )
    {
        Load( path );
        SerifInfo info = serifInfoList[ Random.Range( 0, serifInfoList.Count ) ];
        serifInfoList.Clear();
        serifInfoList.Add( info );
    }

    public string GetMessage( int index )
    {
        return serifInfoList[ index ].Message;
    }

    public string GetName( int index )
    {
        return serifInfoList[ index ].Name;
    }

    public bool Exist( int index )
    {
        return index >= 0 && index < serifInfoList.Count;
    }
}
