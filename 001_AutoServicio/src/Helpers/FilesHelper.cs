/*
 * Copies a stream from its current position to its end into a new byte array, leaving the stream
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AutoServicio.Helpers
{
    public class FilesHelper
    {
        public static byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
