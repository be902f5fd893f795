/*
 * Envelope that LitJson fills from each game and ad reply before RequestResult dispatches on
 * status.
 */
using System;

[Serializable]
public class Response<T> 
{

    public int status {
        set;
        get;
    }
    public string msg
    {
        set;
        get;
    }
    public string sign
    {
        set;
        get;
    }

    public string enc
    {
        set;
        get;
    }

    public string security
    {
        set;
        get;
    }
    /// <summary>
    /// Stays null when the reply has no result, so reading result.data then throws.
    /// </summary>
    public Result<T> result = null;
    
    [Serializable]
    public class Result<T1>
    {

        public T1 data = default(T1);    
    }
}
