/// <summary>
/// Empty data class with only a parameterless constructor and no fields.
/// </summary>
public class ErrorBean
{
    public ErrorBean()
    {
    }
}
