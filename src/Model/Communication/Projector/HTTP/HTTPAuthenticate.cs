/*
 * Maps the HTTP authentication kind to the scheme word placed in an Authorization header.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;

namespace GaldaLix.Model.Communication.Projector.HTTP
{
    class HTTPAuthenticate
    {
        /// <summary>
        /// HTTP認証種別の列挙型
        /// </summary>
        public enum Type
        {
            Non,
            Basic,
            Digest,
        }

        public static string GetScheme(Type type)
        {
            if (type == Type.Basic)
            {
                return "Basic";
            }

            if (type == Type.Digest)
            {
                return "Digest";
            }

            // Non, or any value outside the enum, yields an empty scheme.
            return string.Empty;
        }
    }
}
