/*
 * Maps the three allowed table sizes to array indices and back.
 */
using UnityEngine;

public class MpRoomSizes
{
    public const short MPRS01_Two  = 2;
    public const short MPRS01_Five = 5;
    public const short MPRS02_Seven = 7;

    public const short MPRS99_TotalRoomSizes = 3;

    public static int RoomSizeToIndex(int pRoomSize)
    {
        // Integer division: 2 gives 0, 5 gives 1 (3/2), 7 gives 2 (5/2); other sizes are not
        // rejected.
        return (pRoomSize - MpRoomSizes.MPRS01_Two) / 2;
    }

    public static int IndexToRoomSize(int pIx)
    {
        if ((pIx < 0) || (pIx >= mIndexToSizeArray.Length))
        {
            return -1;
        }
        
        return mIndexToSizeArray[pIx];
    }

    private static short[] mIndexToSizeArray = new short[] { MpRoomSizes.MPRS01_Two, MpRoomSizes.MPRS01_Five, MpRoomSizes.MPRS02_Seven };
}
