/*
 * Declares the callback shapes for string and byte-array HTTP responses, plus the four request
 * methods.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace NCMB
{
	internal delegate void HttpClientCallback(int statusCode, string responseData, NCMBException e);
	internal delegate void HttpClientFileDataCallback(int statusCode, byte[] responseData, NCMBException e);
}

namespace NCMB.Internal
{
	internal enum ConnectType{GET, POST, PUT, DELETE}
}
