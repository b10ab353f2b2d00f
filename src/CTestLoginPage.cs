/*
 * A test login screen. Awake initializes the Facebook login manager singleton, and Start finds the
 * child widgets by name and wires up the guest and Facebook buttons. The guest button starts the
 * test manager's loading indicator and asks the API manager singleton for a guest login. The
 * Facebook handler only starts the loading indicator.
 */
using UnityEngine;
using UnityEngine.UI;
using GameServer.Models;

public class CTestLoginPage : MonoBehaviour {

    InputField input_userinfo;
    // Use this for initialization
    void Awake() {
        CSingletonMonobehaviour<FacebookLoginManager>.Instance.initialize();
    }

    void Start () {
        input_userinfo = transform.Find("input_userinfo").GetComponent<InputField>();
        transform.Find("button_guest").GetComponent<Button>().onClick.AddListener(on_guest);
        transform.Find("button_facebook").GetComponent<Button>().onClick.AddListener(on_facebook);
	}       

    void on_guest()
    {
        FindObjectOfType<CApiTestManager>().start_loading();
        CSingletonMonobehaviour<CMirotraApiManager>.Instance.login_guest();
        
    }

    void on_facebook()
    {
        FindObjectOfType<CApiTestManager>().start_loading();
    }

    void print_userinfo(string message)
    {
        input_userinfo.text = message + "\n\r";
        input_userinfo.GetComponentInChildren<Text>().color = Color.white;

    }
}
