/*
 * Wraps the app's HTTP calls to its backend. CheckConnection tests that the device is online and
 * then that the backend host answers. Get, GetList and Post each build a new HttpClient on urlBase
 * and append servicePrefix and controller as the relative path. They turn every outcome, thrown
 * exceptions included, into a Response whose IsSuccess callers test before casting Result.
 * Successful bodies are read as a ResultViewmodel envelope and only its Data is passed on, except
 * for Post's three string endpoints. GetToken returns the deserialized TokenResponse itself, or
 * null when anything throws.
 */
using AutoServicio.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;


namespace AutoServicio.Services
{
   public class ApiService
    {
        public async Task<Response> CheckConnection()
        {
            // Being offline is reported before any reachability probe, with its own message asking
            // the user to switch networking on.
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = "Por favor encienda su configuración de internet."
                };
            }

            // Probes port 80 with a 5000 ms timeout. A device that has a network but no route to
            // the host fails here, with a different message from the offline case.
            var isReachable = await CrossConnectivity.Current.IsRemoteReachable("portal.example", 80, 5000);

            if (!isReachable)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = "Verifica tu conexión a internet."
                };
            }

            return new Response
            {
                IsSuccess = true,
                Message = "Ok"
            };
        }

        /// <summary>
        /// The email goes into the JSON body's username field. The body is deserialized whatever
        /// the status code, so a rejected login yields whatever TokenResponse the error body maps
        /// to. Only a thrown exception gives null.
        /// </summary>
        public async Task<TokenResponse> GetToken( string urlBase, string email, string password)
        {
            try
            {

                var client = new HttpClient();

                // BaseAddress and the relative path are combined by URI rules. A urlBase that has
                // a path therefore needs a trailing slash, or its last segment is replaced.
                client.BaseAddress = new Uri(urlBase);
                var body = new
                {
                    username =email,
                    password = password
                };
                var resquestJson = JsonConvert.SerializeObject(body);
                var content = new StringContent(resquestJson, Encoding.UTF8, "application/json");
                var response = await client.PostAsync($"api/token", content); 
              

                var resultJson = await response.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<TokenResponse>(resultJson);
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The Authorization header is attached only when tokenType is given, and accessToken is
        /// ignored otherwise. An id of 0 means no id: prefix "api/" with controller "customer" and
        /// id 5 requests "api/customer/5", and with id 0 it requests "api/customer".
        /// </summary>
        public async Task<Response> Get<T>(string urlBase, string servicePrefix, string controller, string tokenType = null, string accessToken = null, int id = 0)
        {
            try
            {
                var client = new HttpClient();
                if (!string.IsNullOrEmpty(tokenType))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                client.BaseAddress = new Uri(urlBase);
                var url=string.Empty;
                if (id == 0)
                {
                    url = $"{servicePrefix}{controller}";
                }
                else
                {
                    url = $"{servicePrefix}{controller}/{id}";
                }
             

                var response = await client.GetAsync(url);

                // A failure status gives its enum name, for example "Unauthorized", as Message,
                // and the body is not read.
                if (!response.IsSuccessStatusCode)
                {
                    return new Response
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                // Only the envelope's Data reaches Result, so callers cast Result back to T. A
                // body that deserializes to null makes data.Data throw, and the catch turns that
                // into a failed Response.
                var data = JsonConvert.DeserializeObject<ResultViewmodel<T>>(result);

                return new Response
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = data.Data
                };
             
            }
            catch (Exception ex)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Always sends a bearer header. Because controller is only appended, it can carry a query
        /// string, as RechargePageViewModel's subscription load does.
        /// </summary>
        public async Task<Response> GetList<T>(string urlBase, string servicePrefix, string controller, string accessToken)
        {
            try
            {

                var client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessToken);

                var url = $"{servicePrefix}{controller}";
                var response = await client.GetAsync(url);
                // The body is read before the status check so that, on failure, the raw body text
                // becomes Message.
                var result = await response.Content.ReadAsStringAsync();

             

                if (!response.IsSuccessStatusCode)
                {
                    return new Response
                    {
                        IsSuccess = false,
                        Message = result,
                    };
                }

                // Result holds a List<T>, which callers recover with "as List<T>".
                var json = JsonConvert.DeserializeObject<ResultViewmodel<List<T>>>(result);

                return new Response
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = json.Data
                };

            }
            catch (Exception ex)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }
        /// <summary>
        /// An empty tokenType sends no Authorization header, which is how registration posts. With
        /// controller "" the URL is servicePrefix alone.
        /// </summary>
        public async Task<Response> Post<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, T model)
        {
            try
            {
                var request = JsonConvert.SerializeObject(model);
                var content = new StringContent(request, Encoding.UTF8, "application/json");
                var client = new HttpClient();
                if (!string.IsNullOrEmpty(tokenType))
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                client.BaseAddress = new Uri(urlBase);
                var url = $"{servicePrefix}{controller}";
                var response = await client.PostAsync(url, content);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Error bodies are deserialized straight into Response, so the server's
                    // Message and Errors are passed back to callers; an empty body gives the status
                    // code as the Message, and a non-JSON body throws here and lands in the catch.
                    var erroResponse = JsonConvert.DeserializeObject<Response>(result) ?? new Response { Message = response.StatusCode.ToString() };
                    erroResponse.IsSuccess = false;
                    return erroResponse;
                }
                // These three endpoints are matched on servicePrefix and return a string payload;
                // the whole envelope is placed in Result, not just its Data.
                if ("api/account/forgot-password".Equals(servicePrefix) || "api/account/change-password".Equals(servicePrefix) || "api/account/resend-password".Equals(servicePrefix))
                {
                    var dataString = JsonConvert.DeserializeObject<ResultViewmodel<string>>(result);
                    return new Response
                    {
                        IsSuccess = true,
                        Message = "Record added OK",
                        Result = dataString
                    };
                }

                // Every other endpoint is read as a Resultviewmodel payload. Callers cast Result
                // to it and check Success, Message and AuthorizationCode.
                var data = JsonConvert.DeserializeObject<ResultViewmodel<AutoServicio.Models.Result.Resultviewmodel>>(result);
                return new Response
                {
                    IsSuccess = true,
                    Message = "Record added OK",
                    Result = data.Data
                };

            }
            catch (Exception ex)
            {
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }

    

        public void DownloadPdf()
        {


        }
    }
}
