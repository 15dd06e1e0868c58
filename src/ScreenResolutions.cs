/// <summary>
/// Static checks for exact screen sizes: each property reads Screen.currentResolution and returns
/// true only when both height and width match, in the landscape order its name gives, so a portrait
/// 1536x2048 report returns false.
/// </summary>
public static class ScreenResolutions
{
    //iPad3(HD)
    public static bool Res_2048x1536
    {
        get
        {
            if (UnityEngine.Screen.currentResolution.height == 1536)
            {
                if (UnityEngine.Screen.currentResolution.width == 2048)
                {
                    return true;
                }
            }

            return false;
        }

    }

    //  iPhone 5
    public static bool Res_1136x640
    {
        get
        {
            if (UnityEngine.Screen.currentResolution.height == 640)
            {
                if (UnityEngine.Screen.currentResolution.width == 1136)
                {
                    return true;
                }
            }

            return false;
        }

    }

}
