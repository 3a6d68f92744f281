/*
 * Each frame, raises the static onKeyPressed event for every key in Keys that went down, in list
 * order. The first instance to run Awake becomes the shared Instance and survives scene loads; any
 * later instance destroys its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class HardwareKeyManager : MonoBehaviour
{
    public delegate void OnKeyPress(KeyCode key);
    public static event OnKeyPress onKeyPressed;

    public List<KeyCode> Keys = new List<KeyCode>();

    private static HardwareKeyManager _instance = null;
    public static HardwareKeyManager Instance
    {
        get { return _instance; }
    }

    void Update()
    {
        foreach (KeyCode k in Keys)
        {
            if (Input.GetKeyDown(k))
            {
                if (onKeyPressed != null)
                    onKeyPressed(k);
            }
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
