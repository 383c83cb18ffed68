using System.Collections;
using System.Collections.Generic;
using System.Text;
using GalroVo;
using UnityEngine;

/// <summary>
/// A view that talks to the game's server: POST to Global.IP + php with the body "tgl=" and the
/// encoded data, retried up to Global.WWW_MaxRetryCount times; the reply text goes to
/// ResponseFromServer, a failure to ResponseErrorFromServer, both with the request's index.
/// </summary>
public class NetworkObject : BaseObject
{
    protected float www_timeout = Global.WWW_TimeOut;
    private GameObject connecting_vc;

    public void RequestToServer(string php_file, string data, int request_idx)
    {
        RequestToServer(php_file, data, request_idx, 1);
    }

    public void RequestToServer(string php_file, string data, int request_idx, Message message)
    {
        RequestToServer(php_file, data, request_idx, message == Message.SHOW_MESSAGE ? 1 : 0);
    }

    /// <summary>show_connecting: nonzero opens the connecting view while the request runs.</summary>
    public void RequestToServer(string php_file, string data, int request_idx, int show_connecting)
    {
        if (show_connecting != 0 && connecting_vc == null)
        {
            connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC"));
        }
        StartCoroutine(Request(php_file, data, request_idx));
    }

    private IEnumerator Request(string php_file, string data, int request_idx)
    {
        string url = Global.IP + php_file;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
        byte[] body = Encoding.UTF8.GetBytes("tgl=" + TGEncode.Encode(data ?? string.Empty));
        WWW www = null;
        string error = "time_out";

        for (int i = 0; i < Global.WWW_MaxRetryCount; i++)
        {
            float start_time = Time.time;
            www = new WWW(url, body, headers);
            while (!www.isDone && Time.time - start_time <= www_timeout)
            {
                yield return null;
            }
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                break;
            }
            error = www.isDone ? www.error : "time_out";
            www = null;
            yield return new WaitForSeconds(1f);
        }

        if (connecting_vc != null)
        {
            Destroy(connecting_vc);
            connecting_vc = null;
        }

        if (www == null)
        {
            ResponseErrorFromServer(error, request_idx);
        }
        else
        {
            ResponseFromServer(www.text, request_idx);
        }
    }

    protected virtual void ResponseFromServer(string content, int request_idx) { }

    protected virtual void ResponseErrorFromServer(string error, int request_idx)
    {
        showNetworkErrorMessage(error, false);
    }

    /// <summary>A server error or failed connection: message 15 with the reply in brackets.</summary>
    protected void showNetworkErrorMessage(string content, bool change_view = false)
    {
        showMessageBox((int)MSGTYPE.NOTICE, 15, string.Format("[{0}]", content), change_view);
    }
}
