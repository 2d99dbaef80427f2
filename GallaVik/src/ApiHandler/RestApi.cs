/*
 * Sends HTTP requests to the app's backend and turns the replies into model objects, strings,
 * booleans or fallback values. Each RestApi object owns one HttpClient; most methods can add
 * authentication, device, user and language headers to that client's default headers, then issue a
 * GET or POST and parse a success body with Json.NET. Failure statuses become a localized Status
 * message, null, false, an empty list or the object the caller supplied, and the request methods
 * catch exceptions and return a fallback instead of throwing. Several generic methods splice a
 * Status member into the returned JSON object so the model carries either Success or a mapped HTTP
 * error. The _response field holds the most recent body and is overwritten by many calls,
 * including the error report that the wrapper methods send through ErrorHandle and SendEmail.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GallaVik.ResponseModel;
using Newtonsoft.Json;
using System.Text;
using System.Linq;

namespace GallaVik.ApiHandler
{
    public class RestApi
    {
         /// <summary>
         /// Used by every request method except GetApi. Default headers added by one call therefore
         /// remain on it for later calls made through the same object.
         /// </summary>
         HttpClient client;
        static RestApi instance;
        public WebRequest webRequest;
        /// <summary>
        /// Holds the last response body read or built by a method. Several methods reuse or return
        /// it, and SendEmail also overwrites it.
        /// </summary>
        string _response;
        
        public static RestApi Instance
        {
            get
            {
                // Each read constructs a new RestApi, and so a new HttpClient with empty default
                // headers. Callers do not share client or _response state through this property.
                instance = new RestApi();
                return instance;
            }
        }
        public RestApi()
        {
            client = new HttpClient();
            // Raises the buffered body limit to the largest int value, so large responses are read
            // in full rather than failing the size check.
            client.MaxResponseContentBufferSize = int.MaxValue;
        }

        /// <summary>
        /// Fetches the version list without headers. The service body is a JSON string that wraps
        /// the array, so it is unescaped and unquoted before parsing. A failure status or an
        /// exception yields an empty list.
        /// </summary>
        public async Task<List<MobileAppVersionsResponce>> GetAsyncAppVersion(string uri)
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri).ConfigureAwait(false);
                if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    // Example: a body of "[{\"Id\":1}]" loses its backslashes and becomes
                    // "[{"Id":1}]". The Substring below then drops the first and last characters,
                    // which are the outer quotes, leaving [{"Id":1}] for Json.NET.
                    string strval = _response.Replace("\\", string.Empty);
                    return JsonConvert.DeserializeObject<List<MobileAppVersionsResponce>>(strval.Trim().Substring(1, strval.Length - 2));
                }
                return new List<MobileAppVersionsResponce>();
            }
            catch (Exception ee)
            {
                return new List<MobileAppVersionsResponce>();
            }
        }

        /// <summary>
        /// Generic GET whose shaping depends on T and on the body. Booleans, the listed types and
        /// bare true/false bodies are parsed as sent, other success bodies get a Status member
        /// spliced in, and failure statuses become a Status-only object. Tobject is the fallback
        /// returned when an exception is caught.
        /// </summary>
        public async Task<T> GetAsyncData_GetApi<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, T Tobject) where T : new()
        {
            try
            {
                // The headers go on the client's defaults rather than on this request, so they
                // also accompany later requests sent through this instance.
                if (IsHeaderRequired)
                {
                    client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                    client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                    client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                    client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                }
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage == null)
                {
                    _response = _response.Insert(1, "\"Status\":\"" + AppResource.NotGettingResponse + "\",");
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    // For a bool result, a body containing neither true nor false, such as an
                    // empty body, counts as success and yields true.
                    if ((typeof(T) == typeof(Boolean)) && !_response.Contains("true") && !_response.Contains("false"))
                    {
                        _response = "true";
                        Tobject = JsonConvert.DeserializeObject<T>(_response);
                        return Tobject;
                    }
                    else if ((typeof(T) == typeof(List<LocationsRequestModel>)) ||
                             (typeof(T) == typeof(List<IssueRequestModel>)) ||
                             (typeof(T) == typeof(List<VirtualtourResponce>)) ||
                             (typeof(T) == typeof(List<GameBaseUrlResponce>)) ||
                             (typeof(T) == typeof(List<MobileAppVersionsResponce>)) ||
                             (typeof(T) == typeof(MEMORABLEMOMENT)) ||
                             (typeof(T) == typeof(GameBaseUrlResponce)) ||
                             (_response == "true") || (_response == "false"))
                    {
                        Tobject = JsonConvert.DeserializeObject<T>(_response);
                        return Tobject;
                    }
                    else
                    {
                        // Assumes the body is a JSON object with { at index 0. Example:
                        // {"Name":"A"} becomes {"Status":"Success","Name":"A"}, so a Status member
                        // on T reads Success.
                        _response = _response.Insert(1, "\"Status\":\"Success\",");
                        Tobject = JsonConvert.DeserializeObject<T>(_response);
                        return Tobject;
                    }
                }
                // Reached only for non-success statuses. The code maps to a localized message
                // wrapped as a JSON object whose single member is Status, so only Status on T is
                // filled from JSON. A 302 is reported the same way as a 401. Example: 404 gives
                // {"Status": "<NotFound text>"}.
                switch (Convert.ToInt32(objHttpResponseMessage.StatusCode))
                {
                    case 400:
                        _response = "{\"Status\": \"" + AppResource.BadRequest + "\" }";
                        break;
                    case 401:
                        _response = "{\"Status\": \"" + AppResource.InvalidLogin + "\" }";
                        break;
                    case 302:
                        _response = "{\"Status\": \"" + AppResource.InvalidLogin + "\" }";
                        break;
                    case 404:
                        _response = "{\"Status\": \"" + AppResource.NotFound + "\" }";
                        break;
                    default:
                        _response = "{\"Status\": \"" + AppResource.InternalServerError + "\" }";
                        break;
                }
                Tobject = JsonConvert.DeserializeObject<T>(_response);
                return Tobject;
            }
            catch (Exception ee)
            {
                // Any exception, including network failures and unparsable bodies, returns the
                // Tobject the caller passed in.
                return Tobject;
            }
        }

        /// <summary>
        /// Returns the raw body on success, or a localized message for a failure status. A 404 is
        /// reported as the email not being found. The result is a display string, not a model.
        /// </summary>
        public async Task<string> ForgotPassword(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel)
        {
            try
            {
                if (IsHeaderRequired)
                {
                    client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                    client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                    client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                    client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                }
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage == null)
                    _response = AppResource.NotGettingResponse;
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    _response = await objHttpResponseMessage.Content.ReadAsStringAsync();
                }
                else
                {
                    switch (Convert.ToInt32(objHttpResponseMessage.StatusCode))
                    {
                        case 400:
                            _response = AppResource.LblBadRequest;
                            break;
                        case 404:
                            _response = AppResource.EmailNotFound;
                            break;
                        default:
                            _response = AppResource.LblInternalServerError;
                            break;
                    }
                }
                return _response;
            }
            catch (Exception ee)
            {
                // Returns whatever _response holds at that moment, which can be a value left there
                // by an earlier call on this instance.
                return _response;
            }
        }

        /// <summary>
        /// Raw-string GET that adds no Language header. It returns null for any failure status or
        /// exception, so callers treat null as failure.
        /// </summary>
        public async Task<string> GetAsyncData(string uri, bool IsHeaderRequired, HeaderModel objobjHeaderModel)
        {
            try
            {
                if (IsHeaderRequired)
                {
                    client.DefaultRequestHeaders.Add("AuthenticationToken", objobjHeaderModel.AuthenticationToken);
                    client.DefaultRequestHeaders.Add("DeviceId", objobjHeaderModel.DeviceId);
                    client.DefaultRequestHeaders.Add("UserId", objobjHeaderModel.UserId.ToString());
                }
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage == null)
                {
                    return null;
                }
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    return await objHttpContent.ReadAsStringAsync();
                }
                return null;
            }
            catch (Exception ee)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the profile as UTF-8 JSON. It returns the parsed response on a success status and
        /// null otherwise, including after an exception.
        /// </summary>
        public async Task<UpdateUserProfileModel> UpdateProfile(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, UserProfileModel objUserProfileModel)
        {
            try
            {
                string serString = JsonConvert.SerializeObject(objUserProfileModel);

                HttpResponseMessage objHttpResponseMessage = null;
                // The using block disposes the request content once the response is handled or an
                // early return leaves the block.
                using (StringContent content = new StringContent(serString, Encoding.UTF8, "application/json"))
                {
                    if (IsHeaderRequired)
                    {
                        client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                        client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                        client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                        client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                    }
                    objHttpResponseMessage = await client.PostAsync(uri, content);
                    if (objHttpResponseMessage == null)
                    {
                        return null;
                    }
                    else if (objHttpResponseMessage.IsSuccessStatusCode)
                    {
                    return JsonConvert.DeserializeObject<UpdateUserProfileModel>( await objHttpResponseMessage.Content.ReadAsStringAsync());
                    }
                    return null;
                }
            }
            catch (Exception ee)
            {
                return null;
            }
        }

        /// <summary>
        /// Only the status code matters here: the response body is not read, and true means a
        /// success status.
        /// </summary>
        public async Task<bool> UpdateBio(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, BioPostModel objBioPostModel)
        {
            try
            {
                string serString = JsonConvert.SerializeObject(objBioPostModel);

                HttpResponseMessage objHttpResponseMessage = null;
                using (StringContent content = new StringContent(serString, Encoding.UTF8, "application/json"))
                {
                    if (IsHeaderRequired)
                    {
                        client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                        client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                        client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                        client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                    }
                    objHttpResponseMessage = await client.PostAsync(uri, content);
                    if (objHttpResponseMessage == null)
                    {
                        return false;
                    }
                    else
                    {
                        return objHttpResponseMessage.IsSuccessStatusCode;
                    }                    
                }
            }
            catch (Exception ee)
            {
                return false;
            }
        }

        /// <summary>
        /// Failures still return a model: IsFailed is set and Message carries a localized reason,
        /// so callers check IsFailed instead of testing for null.
        /// </summary>
        public async Task<UpdatePasswordResponseModel> UpdatePassword(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, UpdatePasswordRequestModel objUpdatePasswordRequestModel)
        {
            try
            {
                string serString = JsonConvert.SerializeObject(objUpdatePasswordRequestModel);

                HttpResponseMessage objHttpResponseMessage = null;
                using (StringContent content = new StringContent(serString, Encoding.UTF8, "application/json"))
                {
                    if (IsHeaderRequired)
                    {
                        client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                        client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                        client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                        client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                    }
                    objHttpResponseMessage = await client.PostAsync(uri, content);
                    if (objHttpResponseMessage == null)
                    {
                        return new UpdatePasswordResponseModel { Message = AppResource.NotGettingResponse, IsFailed = true };
                    }
                    else if (objHttpResponseMessage.IsSuccessStatusCode)
                    {

                        // On success, IsFailed and Message come from the server's JSON rather than
                        // from this code.
                        return JsonConvert.DeserializeObject<UpdatePasswordResponseModel>(await objHttpResponseMessage.Content.ReadAsStringAsync());

                    }
                    else
                    {
                        // 302 and 401 both read as an invalid login, and any code not listed falls
                        // back to the internal server error text.
                        int status = Convert.ToInt32(objHttpResponseMessage.StatusCode);
                        UpdatePasswordResponseModel updatePasswordResponseModel = new UpdatePasswordResponseModel { IsFailed = true };
                        switch (status)
                        {
                            case 400:
                                updatePasswordResponseModel.Message = AppResource.LblBadRequest;
                                break;
                            case 401:
                                updatePasswordResponseModel.Message = AppResource.InvalidLogin;
                                break;
                            case 302:
                                updatePasswordResponseModel.Message = AppResource.InvalidLogin;
                                break;
                            case 404:
                                updatePasswordResponseModel.Message = AppResource.NotFound;
                                break;                            
                            default:
                                updatePasswordResponseModel.Message = AppResource.LblInternalServerError;
                                break;
                        }
                        return updatePasswordResponseModel;
                    }
                    
                }
            }
            catch (Exception ee)
            {
                return new UpdatePasswordResponseModel { Message = AppResource.LblInternalServerError, IsFailed = true };
            }
        }

        /// <summary>
        /// Returns true only for a non-null response with a success status. Any failure status or
        /// exception gives false.
        /// </summary>
        public async Task<Boolean> CreateRSVP(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, RsvpRequestModel objresvpReqModel)
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = null;
                string json = JsonConvert.SerializeObject(objresvpReqModel);

                using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
                {
                    if (IsHeaderRequired)
                    {
                        client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                        client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                        client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                        client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                    }
                    objHttpResponseMessage = await client.PostAsync(uri, content);
                    if (objHttpResponseMessage != null && objHttpResponseMessage.IsSuccessStatusCode)
                    {
                        string strResult = await objHttpResponseMessage.Content.ReadAsStringAsync();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ee)
            {
                return false;
            }
        }

        /// <summary>
        /// GET with no headers that parses the body into the settings model. It returns null on a
        /// failure status or an exception.
        /// </summary>
        public async Task<DashBoardSetting> GetDashboardSetting(string uri)
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage == null)
                {
                    return null;
                }
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<DashBoardSetting>(_response);
                }
                return null;
            }
            catch (Exception ee)
            {
                return null;
            }
        }

        /// <summary>
        /// GET with no headers that parses the body as a newsletter list. It returns null on a
        /// failure status or an exception.
        /// </summary>
        public async Task<List<DynamicNewsletterModel>> GetDynamicNewsletters(string uri)
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage == null)
                {
                    return null;
                }
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<DynamicNewsletterModel>>(_response);
                }
                return null;
            }
            catch (Exception ee)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates its own HttpClient for this call, so its headers never reach the shared client.
        /// Every success body gets the Status splice, which requires a JSON object body. Failure
        /// statuses are mapped as in GetAsyncData_GetApi.
        /// </summary>
        public async Task<T> GetApi<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, T Tobject) where T : new()
        {
            try
            {
                HttpClient apiClient = new HttpClient();
                apiClient.MaxResponseContentBufferSize = int.MaxValue;
                if (IsHeaderRequired)
                {
                    apiClient.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                    apiClient.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                    apiClient.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                    apiClient.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                }
                HttpResponseMessage objHttpResponseMessage = await apiClient.GetAsync(uri);
                if (objHttpResponseMessage == null)
                {
                    _response = _response.Insert(1, "\"Status\":\"" + AppResource.NotGettingResponse + "\",");
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    _response = _response.Insert(1, "\"Status\":\"Success\",");
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }
                switch (Convert.ToInt32(objHttpResponseMessage.StatusCode))
                {
                    case 400:
                        _response = "{\"Status\": \"" + AppResource.BadRequest + "\" }";
                        break;
                    case 401:
                        _response = "{\"Status\": \"" + AppResource.InvalidLogin + "\" }";
                        break;
                    case 302:
                        _response = "{\"Status\": \"" + AppResource.InvalidLogin + "\" }";
                        break;
                    case 404:
                        _response = "{\"Status\": \"" + AppResource.NotFound + "\" }";
                        break;
                    default:
                        _response = "{\"Status\": \"" + AppResource.InternalServerError + "\" }";
                        break;
                }
                Tobject = JsonConvert.DeserializeObject<T>(_response);
                return Tobject;
            }
            catch (Exception ee)
            {
                return Tobject;
            }
        }

        /// <summary>
        /// Posts an already serialized JSON string without adding any headers. Success and failure
        /// shaping match GetApi, including the Status splice.
        /// </summary>
        public async Task<T> PostApiForLogin<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, string SerializeRequestObj, T Tobject) where T : new()
        {
            try
            {
                StringContent content = new StringContent(SerializeRequestObj, Encoding.UTF8, "application/json");
                // ConfigureAwait(false) lets the rest of the method resume away from the caller's
                // synchronization context.
                HttpResponseMessage objHttpResponseMessage = await client.PostAsync(uri, content).ConfigureAwait(false);
                if (objHttpResponseMessage == null)
                {
                    _response = _response.Insert(1, "\"Status\":\"" + AppResource.NotGettingResponse + "\",");
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }
                else if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    _response = _response.Insert(1, "\"Status\":\"Success\",");
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }
                switch (Convert.ToInt32(objHttpResponseMessage.StatusCode))
                {
                    case 400:
                        _response = "{\"Status\": \"" + AppResource.BadRequest + "\" }";
                        break;
                    case 401:
                        _response = "{\"Status\": \"" + AppResource.InvalidLogin + "\" }";
                        break;
                    case 302:
                        _response = "{\"Status\": \"" + AppResource.InvalidLogin + "\" }";
                        break;
                    case 404:
                        _response = "{\"Status\": \"" + AppResource.NotFound + "\" }";
                        break;
                    default:
                        _response = "{\"Status\": \"" + AppResource.InternalServerError + "\" }";
                        break;
                }
                Tobject = JsonConvert.DeserializeObject<T>(_response);
                return Tobject;
            }
            catch (Exception ee)
            {
                return Tobject;
            }
        }

        /// <summary>
        /// Posts the pre-serialized body. On a failure status the caller's objMessageResponseModel
        /// comes back unchanged, so its initial state serves as the failure result.
        /// </summary>
        public async Task<T> PostCheckin<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, string SerializeRequestObj, T objMessageResponseModel) where T : new()
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = null;
                StringContent content = new StringContent(SerializeRequestObj, Encoding.UTF8, "application/json");
                if (IsHeaderRequired)
                {
                    client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                    client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                    client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                    client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                }
                objHttpResponseMessage = await client.PostAsync(uri, content).ConfigureAwait(false);
                if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    objMessageResponseModel = JsonConvert.DeserializeObject<T>(await objHttpResponseMessage.Content.ReadAsStringAsync());
                }
                return objMessageResponseModel;
            }
            catch (Exception ee)
            {
                return objMessageResponseModel;
            }
        }

        /// <summary>
        /// Same pattern as PostCheckin, except that it serializes the MaintenanceRequestModel
        /// itself and disposes the content afterwards.
        /// </summary>
        public async Task<T> PostMaintainenceRequest<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, MaintenanceRequestModel obj, T objMessageResponseModel) where T : new()
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = null;
                string json = JsonConvert.SerializeObject(obj);
                using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
                {
                    if (IsHeaderRequired)
                    {
                        client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                        client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                        client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                        client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                    }
                    objHttpResponseMessage = await client.PostAsync(uri, content);
                    if (objHttpResponseMessage.IsSuccessStatusCode)
                    {
                        objMessageResponseModel = JsonConvert.DeserializeObject<T>(await objHttpResponseMessage.Content.ReadAsStringAsync());
                    }

                    return objMessageResponseModel;
                }
            }
            catch (Exception ee)
            {
                return objMessageResponseModel;
            }
        }

        /// <summary>
        /// Generic GET that parses the success body as sent, after removing one HTML numeric
        /// entity. Failure statuses and exceptions send an error report through ErrorHandle and
        /// return the caller's Tobject.
        /// </summary>
        public async Task<T> GetWithGenericWrapper<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, T Tobject) where T : new()
        {           
            try
            {
                if (IsHeaderRequired)
                {
                    client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                    client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                    client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                    client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                }
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    // Replace removes every occurrence of this entity text before parsing; other
                    // entities are left in place.
                    if (_response.Contains("&#129655;"))
                    {
                        _response = _response.Replace("&#129655;", "");
                    }
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }       
                else
                {                    
                    // The request URI becomes the report subject, and the server's error body
                    // becomes the report body.
                    ErrorHandle(uri, await objHttpResponseMessage.Content.ReadAsStringAsync());                                                          
                }
                return Tobject;
            }
            catch (Exception ee)
            {
                // For exceptions, the report body is the exception message instead of a server
                // response.
                ErrorHandle(uri, ee.Message);
                return Tobject;
            }
        }

        /// <summary>
        /// POST counterpart of GetWithGenericWrapper: it parses the success body as sent and
        /// reports failure statuses and exceptions through ErrorHandle.
        /// </summary>
        public async Task<T> PostWithGenericWrapper<T>(string uri, bool IsHeaderRequired, HeaderModel objHeaderModel, string SerializeRequestObj, T Tobject) where T : new()
        {
            HttpResponseMessage objHttpResponseMessage = null;
            try
            {
                StringContent content = new StringContent(SerializeRequestObj, Encoding.UTF8, "application/json");
                if (IsHeaderRequired)
                {
                    client.DefaultRequestHeaders.Add("AuthenticationToken", objHeaderModel.AuthenticationToken);
                    client.DefaultRequestHeaders.Add("DeviceId", objHeaderModel.DeviceId);
                    client.DefaultRequestHeaders.Add("UserId", objHeaderModel.UserId.ToString());
                    client.DefaultRequestHeaders.Add("Language", objHeaderModel.Language.ToString());
                }
                objHttpResponseMessage = await client.PostAsync(uri, content).ConfigureAwait(false);
                if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                    Tobject = JsonConvert.DeserializeObject<T>(_response);
                    return Tobject;
                }
                else
                {                    
                    ErrorHandle(uri, await objHttpResponseMessage.Content.ReadAsStringAsync());
                    
                }
                return Tobject;
            }
            catch (Exception ee)
            {
                ErrorHandle(uri, ee.Message);
                return Tobject;
            }
        }
        /// <summary>
        /// Builds the error-report URL from the stored base URL, the send path and fixed
        /// recipients, then starts SendEmail without waiting for it.
        /// </summary>
        void ErrorHandle(string subject, string body)
        {
            // Reads the BaseUrl setting and falls back to a built-in default when none is stored.
            // The send path is appended with no separator added, so a stored value needs its own
            // trailing slash.
            var BaseUrl = Plugin.Settings.CrossSettings.Current.GetValueOrDefault("BaseUrl", "https://smile-api.example/");
            var baseurl = BaseUrl + SendEmailForError;
            // Subject and body are escaped for the query string, with null treated as empty. The
            // recipient values are passed through unescaped.
            var uri = GetUrlForErrorHandling(baseurl, Uri.EscapeDataString(subject ?? string.Empty), Uri.EscapeDataString(body ?? string.Empty), "support@mail.example", "ops@mail.example", "dev@mail.example");            

            // SendEmail is async void, so ErrorHandle returns at once and its caller gets neither
            // a result nor an exception from the report.
            SendEmail(uri);
        }

        public string SendEmailForError
        {
            get
            {
                return "SmileApi/Smile/SendEmail";
            }
        }
        /// <summary>
        /// Joins the values into a query string exactly as given, leaving any escaping to the
        /// caller. Example: base B with subject a%20b gives B?subject=a%20b&amp;body=..., followed
        /// by to, cc and bcc.
        /// </summary>
        public string GetUrlForErrorHandling(string BaseUsrl, string subject, string body, string to, string cc, string bcc)
        {
            return $"{BaseUsrl}?subject={subject}&body={body}&to={to}&cc={cc}&bcc={bcc}";
        }

        /// <summary>
        /// Fire-and-forget GET of the report URL. Exceptions are caught here because the caller of
        /// an async void method cannot catch them. A success body overwrites _response.
        /// </summary>
        public async void SendEmail(string uri)
        {
            try
            {
                HttpResponseMessage objHttpResponseMessage = await client.GetAsync(uri);
                if (objHttpResponseMessage.IsSuccessStatusCode)
                {
                    HttpContent objHttpContent = objHttpResponseMessage.Content;
                    _response = await objHttpContent.ReadAsStringAsync();
                }                
            }
            catch (Exception ee)
            {
            }
        }

    }

}
