using System;

namespace AutoServicio.Models.Result
{
    /// <summary>
    /// Result para los PDf
    /// </summary>
    public class BAPDFResponse
    {
        /// <summary>
        /// Raw PDF bytes with type and file name for saving or showing.
        /// </summary>
        public byte[] BinData { get; set; }

        public string Type { get; set; }

        public string FileName { get; set; }
    }
}
