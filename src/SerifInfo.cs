/*
 * Holds one dialogue line: speaker, text, next index, animation index, background file, character
 * render setting and a point value. Create is a shorthand for the constructor.
 */
using UnityEngine;

[System.Serializable]
public class SerifInfo
{
    public SerifInfo( string _name = "", string _message = "" )
    {
        Message = _message;
        Name = _name;
        // Defaults to 0xFFFF, which is 65535, unless set after construction.
        NextIndex = 0xFFFF;
        AnimationIndex = 0;
        BGFileName = string.Empty;
        // Starts at -1. GetPoint is not set here and stays 0.
        CharaRenderEnable = -1;
    }

    public string Message{ get; set; }
    public string Name{ get; set; }
    public int NextIndex{ get; set; }
    public int AnimationIndex{ get; set; }
    public string BGFileName{ get; set; }
    public int GetPoint{ get; set; }
    public int CharaRenderEnable{ get; set; }

    static public SerifInfo Create( string _name = "", string _message = "" )
    {
        return new SerifInfo( _name, _message );
    }
}
