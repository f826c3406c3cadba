/// <summary>
/// Server reply envelope, where channels treat Status "OK" as success and read Data as the payload.
/// </summary>
public class JsonResponse
{
    public string Status;
    public string ErrorDescription;
    public string Data;
}
