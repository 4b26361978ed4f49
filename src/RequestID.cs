/// <summary>
/// Six request identifiers numbered zero to five, beginning with RQ_GETUSER at zero.
/// </summary>
public enum RequestID
{
    RQ_GETUSER,
    RQ_CREATEUSER,
    RQ_SAVEPROFILE,
    RQ_GETPROFILE,
    RQ_UPDATEPROFILE,
    RQ_GETFRIEND_PROFILE
}
