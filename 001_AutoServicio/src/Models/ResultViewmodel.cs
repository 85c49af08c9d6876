/*
 * Generic result envelope: a success flag, the typed payload and a list of error messages.
 */
using System.Collections.Generic;

namespace AutoServicio.Models
{
    public class ResultViewmodel<TViewModel>
    {
        public bool Success { get; set; }

        public TViewModel Data { get; set; }

        public List<string> Errors { get; set; }
    }
}
