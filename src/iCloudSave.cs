/*
 * Exposes natively linked key-value functions as static methods: set and get for int, float and
 * string values by key, plus remove, reset and synchronize. "__Internal" resolves them from code
 * linked into the player itself, and the class holds no instance state of its own.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class iCloudSave : MonoBehaviour
{
    [DllImport ("__Internal")]
    public static extern void iCloudKV_Synchronize();
    
    [DllImport ("__Internal")]
    public static extern void iCloudKV_SetInt(string key, int value);

    [DllImport ("__Internal")]
    public static extern void iCloudKV_SetFloat(string key, float value);

    [DllImport ("__Internal")]
    public static extern void iCloudKV_SetString(string key, string value);
	
    [DllImport ("__Internal")]
    public static extern int iCloudKV_GetInt(string key);

    [DllImport ("__Internal")]
    public static extern float iCloudKV_GetFloat(string key);

    [DllImport ("__Internal")]
    public static extern string iCloudKV_GetString(string key);

    [DllImport ("__Internal")]
    public static extern void iCloudKV_RemoveKey(string key);

    [DllImport ("__Internal")]
    public static extern void iCloudKV_Reset();
}
