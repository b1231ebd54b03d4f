/*
 * Compile-time string constants that identify the app to its ad server: base addresses, a version
 * code, the OS and app id query parts, and the package name.
 */
using UnityEngine;

namespace Constans{
	public class APPLI
	{
		//アプリに固有の部分
		//広告管理サーバのＵＲＬ
  		public const string BASEURL = "http://adserver.example/hengure/";
		public const string ESCAPEURL = "http://adserver.example/ap_bana/escape_bana_a.php?";
		
		public const string VERSION = "103";
		public const string OS = "os=android";
		public const string AID = "aid=YOUR_APP_ID";
		public const string PACKAGE = "jp.dorlero.hengure";
		
	}
}
