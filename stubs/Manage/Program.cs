// A stand-in for the Manage cloud, the server that commands this agent: that service can't be had
// here. ManageSigner holds its signing, encrypting and decrypting; the console part (serving the
// certificates JSON on 127.0.0.1, posting a signed request, printing the response) is not written yet.
Console.Error.WriteLine("The Manage stand-in's console part is not written yet; ManageSigner signs requests.");
return 1;
