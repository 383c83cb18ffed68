/*
 * Passes a mail request for the given slot number to the native function iOSSendMail, which is
 * linked into the app.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace EmailPlugin.iOS
{
	public class iOSMail : MonoBehaviour
	{
		[DllImport("__Internal")]
		private static extern void iOSSendMail(int _slot);
		
		public void sendMail(int _slot)
		{
			iOSSendMail(_slot);			
		}		
	}
}
