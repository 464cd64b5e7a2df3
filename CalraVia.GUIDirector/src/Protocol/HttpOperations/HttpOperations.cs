namespace CalraVia.GUIDirector.Protocol.HttpOperations
{
    // The device operations over HTTP: none yet (the protocol managers import this namespace).
}
