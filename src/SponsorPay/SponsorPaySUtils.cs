/*
 * Holds a longitude/latitude pair and logs an unsupported-platform warning that names whichever
 * method called printWarningMessage.
 */
using UnityEngine;


namespace SponsorPay {
public class SPLocation {
    public double Long { get; set; }
    public double Lat { get; set; }
}

public class SPUtils {

	public static void printWarningMessage() {
		Debug.Log("WARNING: SponsorPay plugin is not available on this platform.");
		Debug.Log ("WARNING: the \"" + GetMethodName() + "\" method does not do anything");
	}

	private static string GetMethodName() {
			System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
			// Frame 0 is this method, frame 1 is printWarningMessage, and frame 2 is its caller.
			System.Diagnostics.StackFrame sf = st.GetFrame(2);
			
			return sf.GetMethod().Name;
	}
	
}


}
