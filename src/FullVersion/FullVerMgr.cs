/*
 * Manages the game's full-version unlock on Android. A check first asks AndroidManager for a
 * device id. DeviceInfo then checks a local saved file, whose decoded contents must match a value
 * derived from the saved random id and that device id. If there is no file, it either shows the
 * title's purchase button or checks the network, calls version.php and asks the Java side about
 * the account. A generated code or a verified receipt from the server is saved encoded to the file
 * and sets gl.FullVersion to 1. request_idx is shared state that tells Request and
 * ResponseFromServer which reply is being handled, and the connecting overlay is shown while
 * waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GalroVo;

namespace FullVersion
{
	public class FullVerMgr : BaseObject
	{
		/// <summary>
		/// Records who started a check; after a valid file, VerifyEncodedKey uses it to start the
		/// game, show the next turn-over message, or hide the title's full-version button.
		/// </summary>
		public enum CHECK_STATE
		{
			START_GAME = 0,
			PURCHASE_IN_TITLE,
			LOAD_GAME,
			TURN_OVER
		}

		
		/// <summary>
		/// With the offset below, characters 22 to 41 of the 50-character random id are taken,
		/// since 22 + 20 = 42 fits within 50.
		/// </summary>
		const int FULL_VER_KEY_LENGTH = 20;  // length of key number between dummy strings
		const int FULL_VER_KEY_LENGTH_DUMMY = 50; // length of dummy string
		const int FULL_VER_KEY_START_OFFSET = 22;  // offset of key number in game code key
		const int SERVER_KEY_LENGTH_DUMMY = 46;
		const int SERVER_KEY_START_OFFSET = 19; // offset of server key number

		GameObject connecting_vc;
		string file_path;
		/// <summary>
		/// Becomes true after the first missing-file pass or a valid file, so only the first
		/// missing-file check in Title or CompanyLogo just shows the purchase button.
		/// </summary>
		bool file_checked;
		string device_id = String.Empty;
		string full_ver_random_id = String.Empty;
		/// <summary>
		/// CHECK_VERSION_0 and CHECK_VERSION_1 are two attempts at the version check; when the
		/// first fails, Request switches Global.IP and retries as the second.
		/// </summary>
		enum REQUEST
		{
			CHECK_VERSION_0 = 0,
			CHECK_VERSION_1,
			GENERATE_FULL_VER_CODE,
			VERIFY_RECEIPT
		}
		REQUEST request_idx;
		CHECK_STATE check_state;

		/// <summary>
		/// Seconds an attempt may stay at zero progress before Request abandons it: 10 for version
		/// and code requests, 15 for receipt verification.
		/// </summary>
		float www_timeout = 10f;

		public FullVerMgr()
		{
		}

		protected override void Awake()
		{
			base.Awake();
			g.full_ver_mgr = this;
			file_path = Application.persistentDataPath + "/" + "at5_full_ver.dat";
			CheckSavedFullVerState(CHECK_STATE.START_GAME);
		}

		public void ConsumeFullVerTest()
		{
		}

		
		// android save file명 at5_full_ver.dat
		// gl.FullVersion = 0 && file_not_exist -> request_info->version view  // google app check
		// -> gl.FullVersion not 0 -> file exist -> verify code -> gl.FullVersion not 0 && save State기록
		// State 
		// 0 : no action
		// 1 : title에서 호출 
		// 2 : load game에서 호출
		// 3 : 멈췄을 때 새벽에 돈 계산 하고 나서 파산이 되면 호출
		public void CheckSavedFullVerState(CHECK_STATE state)
		{
			// Must be stored before GetDeviceInfo, because it is only read later in
			// VerifyEncodedKey, after DeviceInfo continues the check.
			this.check_state = state;
			loadConnectingVC();
			GetDeviceInfo();
		}

		// 평소 게임을 실행했을 때 구동
		void CheckSavedFullVerFile() 
		{
			if (File.Exists(file_path))
			{
				VerifyEncodedKey();
			}
			// 인터넷 연결이 되지 않아 다시 시작 하는 경우는 유무만 판단.
			else // 파일이 없을 경우 인터넷 연결 판단 후 전체버전 다운로드
			{
				// Without a file the game is treated as not full version.
				gl.FullVersion = 0;
				// Example: START_GAME on the title shows the purchase button; a later LOAD_GAME
				// check with no file goes to the network check instead.
				if (!file_checked
					&& (SceneManager.GetActiveScene().name.Equals("Title") == true || SceneManager.GetActiveScene().name.Equals("CompanyLogo") == true))
				{
					closeConnectingVC();
					GameObject titleVC = GameObject.Find("TitleVC");
					if(titleVC != null)
					{
						titleVC.GetComponent<TitleManager>().ShowFullButton(true);
					}
				}
				else
				{
					CheckNetworkState();
				}
				file_checked = true;
			}
		}
		void CheckNetworkState()
		{
			AndroidManager.curActivity.Call("javaNetworkState", new object[] {0});
		}
		void GetDeviceInfo()
		{
			AndroidManager.curActivity.Call("javaGetDeviceInfo");
		}
		void CheckGoogleAccountFullVer()
		{
			AndroidManager.curActivity.Call("javaCheckFullVerState");
		}
		void UpgradeFullVer()
		{
			AndroidManager.curActivity.Call("javaUpgradeFullVer");
		}

		// check gl.FullVersion = 0 && file_not exist
		// network 체크
		public void NetworkState(string _state)
		{
			// int.Parse throws on text that is not a number.
			int state = int.Parse(_state);
			if(state == 0) // no network
			{
				closeConnectingVC();
				showMessageBox(MessageState.CAPTION_OK, 80);
			}
			else
			{
				// request version
				www_timeout = 10f;
				// Starts the chain: a "1.0.0" reply in ResponseFromServer moves on to
				// CheckGoogleAccountFullVer.
				request_idx = REQUEST.CHECK_VERSION_0;
				RequestToServer("version.php", String.Empty);								
			}
		}
		public void DeviceInfo(string data)
		{
			// With no device id the check stops here, and no file is read.
			if(data == null)
			{
				closeConnectingVC();
				return;
			}
			device_id = data;
			CheckSavedFullVerFile();
		}
		public void FullVerState(string _state)
		{
			closeConnectingVC();
			int state = int.Parse(_state);
			if( state == 0) // 전체버전이 아니므로 구매후 서버로부터 옴.
			{
				showMessageBox(MessageState.PURCHASE_FULL, 241);
			}
			else
			{
				// 서버에 generate-code를 전송시 device_id와 random_generator하여 전송
				www_timeout = 10f;
				full_ver_random_id = GenerateRandomID(FULL_VER_KEY_LENGTH_DUMMY); // 50 random capitals and numbers, 0-9, A-Z
				// Fields are joined by a backquote and a space, the same separator Regex.Split
				// uses on replies and on the saved file; Request encodes the whole body.
				string body = string.Format("{0}` {1}",full_ver_random_id, device_id);
				request_idx = REQUEST.GENERATE_FULL_VER_CODE;
				RequestToServer("in_app/generate_full_ver_code.php", body);											
			}	
		}
		public void PurchasedTransaction(string data) // on purchased
		{
			closeConnectingVC();
			// Exactly three parts are required; otherwise it returns with the overlay already
			// closed.
			string[] _data = Regex.Split(data, "` ");
			if(_data.Length != 3)
			{
				return;
			}
			// signed_data,  signature, original_json
			www_timeout = 15f;
			string signed_data = _data[0];
			string signature = _data[1];
			string receipt = _data[2];
			// A new id is made per request; SaveServerKey pairs the server key with whichever id
			// is current when the reply arrives.
			full_ver_random_id = GenerateRandomID(FULL_VER_KEY_LENGTH_DUMMY);
			string body = string.Format("{0}` {1}` {2}` {3}` {4}", full_ver_random_id, device_id, signed_data, signature, receipt);
			request_idx = REQUEST.VERIFY_RECEIPT;
			RequestToServer("in_app/verify_receipt_full_ver.php", body);						
		}
		public void FailedTransaction()
		{
			showDelayMessageBox(MessageState.CAPTION_OK, 84);
			closeConnectingVC();
		}
		public void FailedFullVerState()
		{
			gl.FullVersion = 0;
			closeConnectingVC();
		}
		/// <summary>
		/// Draws each character from a 36-symbol alphabet with a new System.Random per call;
		/// GenerateRandomID(50) returns 50 characters.
		/// </summary>
		string GenerateRandomID(int length)
		{
			string input = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
			StringBuilder builder = new StringBuilder();
			System.Random rnd = new System.Random();
			int InputLength = input.Length;
			for (int i = 0; i < length; i++)
				builder.Append(input[rnd.Next(InputLength)]);
			return builder.ToString();
		}

		// game_code_dummy random_number : license key // length 20
		// 서버로부터 받아 인코딩할 때
		void SaveServerKey(string server_key)
		{ 
			// Saved as "<random id>` <server key>", the two-part layout VerifyEncodedKey splits
			// back apart.
			string str = string.Format("{0}` {1}", full_ver_random_id, server_key);
			string str_encoded = TGEncode.Encode(str);
			FileStream file;
			try
			{
				file = File.Create(file_path);
				WriteSavedString(file, str_encoded);
			}
			catch(Exception)
			{
				// If the file can't be created or written, it returns before gl.FullVersion is
				// set, so the unlock is not recorded.
				closeConnectingVC();
				return;
			}
			file.Close();
			closeConnectingVC();
			gl.FullVersion = 1;
			// In the title or logo scene it also hides the purchase button and shows message 26.
			if (SceneManager.GetActiveScene().name.Equals("Title") == true || SceneManager.GetActiveScene().name.Equals("CompanyLogo") == true) 
			{
				GameObject titleVC = GameObject.Find("TitleVC");
				if(titleVC != null)
				{
					titleVC.GetComponent<TitleManager>().ShowFullButton(false);
				}
				showDelayMessageBox(MessageState.OK, 26);
			}		
		}
		void VerifyEncodedKey()
		{
			string read_data;
			try {
				FileStream file = File.Open(file_path, FileMode.Open);
				read_data = ReadSavedString(file);
				read_data = TGEncode.Decode(read_data);
				file.Close ();
				string[] seperator = Regex.Split(read_data, "` ");
				// Any split other than two parts deletes the file and leaves the game not full
				// version.
				if(seperator.Length != 2)
				{
					closeConnectingVC();
					DeleteFullVerFile();
					return;
					
				}
				string original_encoded = seperator[0];
				string serial_code = seperator[1];
				// Because the expected value is built from the saved random id and then keyed with
				// the current device_id, it changes whenever either changes.
				string license_number = original_encoded.Substring(FULL_VER_KEY_START_OFFSET, FULL_VER_KEY_LENGTH);
				string key_encoded = TGEncode.Encode(license_number);
				key_encoded = EncodeWithKey(key_encoded, device_id);
				closeConnectingVC();
				
				int index = 71;
				// Compares the same number of characters, taken from a fixed index of the decoded
				// text; Substring throws on shorter text, which the catch treats as invalid.
				read_data = read_data.Substring(index, key_encoded.Length);
				if(key_encoded.Equals(read_data) == false)
				{
					DeleteFullVerFile();
				}
				else
				{
					gl.FullVersion = 1;
					
					file_checked = true;
					if(check_state == CHECK_STATE.LOAD_GAME)
					{
						g.game_mgr.startGame();
					}
					else if(check_state == CHECK_STATE.TURN_OVER)
					{
						g.game_mgr.showNextTurnOverMessage();
					}
					else if(check_state == CHECK_STATE.START_GAME || check_state == CHECK_STATE.PURCHASE_IN_TITLE)
					{
						GameObject titleVC = GameObject.Find("TitleVC");
						if(titleVC != null)
						{
							titleVC.GetComponent<TitleManager>().ShowFullButton(false);
						}
					}
				}


			} catch (Exception) {
				DeleteFullVerFile();
				closeConnectingVC();
			}
		}
		/// <summary>
		/// Resets to not full version and deletes the file; if a game is running, it saves slot 5
		/// and logs out. Exceptions are swallowed.
		/// </summary>
		void DeleteFullVerFile()
		{
			try
			{
				gl.FullVersion = 0;
				File.Delete(file_path);
				if(gl.IsGamePlaying)
				{
					GameSlotManager.SaveGameSlot(5);
					g.game_mgr.logOut(GameManager.LOGOUT_TYPE.EXIT_BUTTON);
				}
			}
			catch(Exception)
			{
			}
		}

		// Writes a string in the same layout as the previously used binary serialization of a string.
		static void WriteSavedString(Stream stream, string value)
		{
			// Layout: byte 0, four int32 values (16 bytes), byte 6, int32 1, the length-prefixed
			// UTF-8 string and a trailing byte 11; ReadSavedString checks the two marker bytes and
			// skips the rest. The caller closes the stream.
			BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
			writer.Write((byte)0);
			writer.Write(1);
			writer.Write(-1);
			writer.Write(1);
			writer.Write(0);
			writer.Write((byte)6);
			writer.Write(1);
			writer.Write(value);
			writer.Write((byte)11);
			writer.Flush();
		}
		static string ReadSavedString(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
			if(reader.ReadByte() != 0)
			{
				// This exception reaches the catch in VerifyEncodedKey, which deletes the file.
				throw new InvalidDataException();
			}
			reader.ReadBytes(16);
			if(reader.ReadByte() != 6)
			{
				throw new InvalidDataException();
			}
			reader.ReadInt32();
			return reader.ReadString();
		}

		// on MessageBoxYes in TitleScene  - 241
		protected override void closeMessageYes(int message_index)
		{
			base.closeMessageYes(message_index);
			// 241 is the prompt shown by FullVerState when the account lacks the full version; Yes
			// starts the upgrade with the overlay shown.
			if(message_index == 241)
			{
				loadConnectingVC ();
				UpgradeFullVer();
			}
		}

		void ResponseFromServer(string content)
		{
			if(request_idx == REQUEST.CHECK_VERSION_0 ||request_idx == REQUEST.CHECK_VERSION_1)
			{
				// Only the exact text "1.0.0" continues; anything else shows message 75.
				if(content.Equals("1.0.0"))
				{
					loadConnectingVC();
					CheckGoogleAccountFullVer();
				}
				else
				{
					showDelayMessageBox(MessageState.CAPTION_OK, 75);
				}
			}
			// on verify_receipt - signed_data`transaction_id`ok or error
			else if(request_idx == REQUEST.VERIFY_RECEIPT)
			{
				string[] seperator = Regex.Split(content, "` ");
				
				// Success is judged by the last field, and the first field is saved; a reply "k`
				// t` in_app_full_ver_ok" saves "k".
				if(seperator[seperator.Length - 1].Equals("in_app_full_ver_ok") == true)
				{
					SaveServerKey(seperator[0]);
					showDelayMessageBox(MessageState.OK, 82);
				}
				else // in_app_error
				{
					showDelayMessageBox(MessageState.CAPTION_OK, 85);
				}
			}
			// server_key ` full_ver_code_ok or error
			else if(request_idx == REQUEST.GENERATE_FULL_VER_CODE)
			{
				string[] seperator = Regex.Split(content, "` ");

				if(seperator[seperator.Length - 1].Equals("full_ver_code_ok"))
				{
					SaveServerKey(seperator[0]); // server_key
				}
				else  // server error
				{
					// The whole raw reply is shown in brackets.
					string error = string.Format("[{0}]", content);
					showDelayMessageBox(MessageState.CAPTION_OK, 15, error);
				}
			}
		}

		void RequestToServer(string php_file, string body, bool showConnectingVC)
		{
			if(showConnectingVC == true)
			{
				loadConnectingVC();
			}
			StartCoroutine(Request(php_file, body));
		}
		void RequestToServer(string php_file, string body)
		{
			RequestToServer(php_file, body, true);
		}
		void loadConnectingVC()
		{
			// Keeps at most one overlay; closeConnectingVC destroys it and clears the reference.
			if(connecting_vc == null)
			{
				connecting_vc = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC"));
			}
		}
		void closeConnectingVC()
		{
			if(connecting_vc != null)
			{
				Destroy(connecting_vc);
				connecting_vc = null;
			}
		}
		/// <summary>
		/// Sends the encoded body as form field tgl and makes up to five attempts. On a
		/// version-check failure it retries once against the other base, and otherwise shows
		/// message 69. On success the text goes to ResponseFromServer.
		/// </summary>
		IEnumerator Request(string php_file, string body)
		{
			// collect data
			string url = Global.IP + php_file;
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
			headers.Add("User-Agent", "AirTycoon5");
			string encoded_data = TGEncode.Encode(body);
			string data = "tgl=" + encoded_data;
			WWW www = null;

			for (int i = 0; i < 5; i++)
			{
				float start_time = Time.time;
				bool failed = false;

				www = new WWW(url, Encoding.UTF8.GetBytes(data), headers);
				while (failed == false && www.isDone == false)
				{

					// Only a request whose progress stays at 0 times out; once data arrives, the
					// loop waits until it is done.
					if (www.progress == 0 && (Time.time - start_time) > www_timeout)
					{
						if(www != null)
						{
							www.Dispose();
							www = null;
						}
						failed = true;
						break;
					}
					yield return null;
				}
				if(www == null || string.IsNullOrEmpty(www.error) == false)
				{
					failed = true;
				}

				if(failed == true)
				{
					// Every failed attempt waits 1 s, the fifth included: five 10 s timeouts take
					// about 5 × (10 + 1) = 55 s before the error is shown.
					yield return new WaitForSeconds(1f);
				}
				else
				{
					break;
				}
			}

			closeConnectingVC ();


			if (www == null || string.IsNullOrEmpty(www.error) == false)
			{
				string str;
				if (www == null)
				{
					str = "The request timed out";
				}
				else
				{
					str = www.error;
				}
				if(request_idx == REQUEST.CHECK_VERSION_0)
				{
					// Retries the version check once as CHECK_VERSION_1 against another base
					// address.
					Global.IP = "http://203.0.113.75:8284/AT5/";
					www_timeout = 10f;
					request_idx = REQUEST.CHECK_VERSION_1;
					RequestToServer("version.php", String.Empty);			
				}
				else if(request_idx == REQUEST.CHECK_VERSION_1)
				{
					// Restores the base address before reporting the second failure.
					Global.IP = "http://at5-server.example:8284/AT5/";
					string error = string.Format("[{0}]", str);
					showMessageBox(MessageState.CAPTION_OK, 69, error);	
				}
				else
				{
					string error = string.Format("[{0}]", str);
					showMessageBox(MessageState.CAPTION_OK, 69, error);	  
				}
			}

			else
			{
				string result = www.text;
				ResponseFromServer(result);
			}
		}

		/// <summary>
		/// Each output byte is the input byte XOR the key byte (cycling through the key) XOR the
		/// previous output byte. For example, c0 = p0 ^ k0 and c1 = p1 ^ k1 ^ c0, so each byte
		/// depends on all earlier ones. The result is Base64.
		/// </summary>
		private static string EncodeWithKey(string param, string key)
		{
			byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(param);
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			byte curInt = (byte)0;
			byte xored = (byte)0;
			int keyLen = key.Length;
			byte[] cipher = new byte[plainBytes.Length];
		
			for(int i = 0; i < plainBytes.Length; i++)
			{
				curInt = (byte)(plainBytes[i] ^ keyBytes[i%keyLen] ^ xored);
				xored = curInt;
				cipher[i] = (byte)(curInt & 255);
			}
			return Convert.ToBase64String(cipher);
		}
	}
}
