using UnityEngine;

[System.Serializable]
public class BMSymbol
{
    public string sequence;
    public int x;
    public int y;
    public int width;
    public int height;
    private int mLength = 0;
    private int mAdvance = 0;
    private Rect mUV;
    public float offsetX = 0f;
    public float offsetY = 0f;

    public BMSymbol()
    {

    }

    public int length
    {
        get
        {
            // Zero means not yet measured, so an empty sequence is re-measured on every call; once
            // cached, later changes to sequence are ignored.
            if (mLength == 0)
            {
                mLength = sequence.Length;
            }
            return mLength;
        }
    }

    public int advance
    {
        get
        {
            return mAdvance;
        }
    }

    public Rect uvRect
    {
        get
        {
            return mUV;
        }
    }
}
