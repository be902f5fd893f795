/*
 * Plain data class holding two integer properties, landId and status.
 */
using LitJson;
using UnityEngine;
[System.Serializable]
public class TestBean
{
    public TestBean()
    {
    }
    public int landId { get ; set ; }
    public int status{ get; set ; }
}
