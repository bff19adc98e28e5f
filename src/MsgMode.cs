/*
 * Kind of message box MsgManager shows: Msg and Error show OK (Error also plays the error sound),
 * Ask shows yes/no, Pay shows OK and a buy button priced in credits.
 */
public enum MsgMode
{
    Msg,
    Ask,
    Error,
    Pay
}
