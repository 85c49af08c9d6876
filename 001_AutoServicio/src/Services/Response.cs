/*
 * Outcome envelope returned by ApiService's checks and requests. Its fields also receive server
 * error bodies.
 */
using System.Collections.Generic;

namespace AutoServicio.Services
{
   public class Response
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }

        public bool Success { get; set; }

        public object Data { get; set; }

        public List<string> Errors { get; set; }

        public Response()
        {
            // Errors starts empty, so a body without errors still leaves a list to loop over.
            this.Errors = new List<string>();
        }
    }
}
