/*
 * Static helpers for clamping ints, opening URLs, reading the app version and converting local
 * time to and from yyyyMMddHHmmss strings.
 */
using UnityEngine;
using System;

public class Utils {
	private static readonly string TIME_FORMAT = "yyyyMMddHHmmss";
	public static int clamp(int value, int min, int max){
		// Max is checked first, so 15 clamped to 0..10 returns 10.
		if (value > max) {
			return max;
		}
		if (value < min) {
			return min;
		}

		return value;
	}




	public static void openBrowser(string url){
		Application.OpenURL(url);
	}


	public static string getAppVersion(){
		return Application.version;
	}



	public static string todayTimeStr(){
		string today = System.DateTime.Now.ToString(TIME_FORMAT);
		return today;
	}
	public static DateTime strToDateTime(string str){
		// ParseExact throws FormatException for any string not matching TIME_FORMAT.
		DateTime old = DateTime.ParseExact(str, TIME_FORMAT, null);
		return old;
	}
}
