/*
 * Wraps calls to a web API whose base address comes from the constructor argument or from the
 * environment's ApiUrl, sending JSON, form or empty bodies and turning each JSON reply into
 * ResponseEntity through Newtonsoft.Json. Each instance holds one HttpClient built in the
 * constructor, and every request method that uses it first calls GetOrCreateHttpClient, which adds
 * the default headers once and returns that same client. The methods that return ResponseEntity
 * block until the reply is read and throw QuaraTorException on failure. The methods that take
 * CallBack report failed requests by passing it a new empty ResponseEntity through RequestFailed,
 * mostly from task continuations. One DELETE overload skips the shared client and uses WebRequest
 * instead.
 */
using DorviRel.Common.Environment;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QuaraTor
{
    /// <summary>
    /// ResponseEntity needs a parameterless constructor because the callback failure paths and the
    /// empty-reply branches build one with new ResponseEntity() to hand to the caller.
    /// </summary>
    public abstract class QuaraTorFactory<ResponseEntity> where ResponseEntity : class, new()
    {
        /// <summary>
        /// Integer parsed from the RequesTimeOut app setting in the constructor, 10 by default; it
        /// only reaches the server as the text of the TimeOut request header, since the client's
        /// own Timeout property is not set anywhere here.
        /// </summary>
        private int RequestTimeOut = 10;
        /// <summary>
        /// Base address every request is built on, as base/Method followed by an optional query
        /// string, for example base/users?id=5; set once in the constructor from AppUrl or
        /// _DefaultUrl.
        /// </summary>
        protected string _WebApiUrl { get; set; }
        /// <summary>
        /// ApiUrl read from the environment object at construction; it becomes _WebApiUrl only when
        /// no AppUrl is passed.
        /// </summary>
        protected string _DefaultUrl { get; set; }

        /// <summary>
        /// Single client for all requests of this instance; each request method reassigns the field
        /// with the value GetOrCreateHttpClient returns, which is this same object once it exists.
        /// </summary>
        private HttpClient _httpClient = null;
        /// <summary>
        /// Handler the client is built on; GZip is its only automatic decompression, so a deflate
        /// reply reaches the HttpClient methods undecoded.
        /// </summary>
        private HttpClientHandler _handler = null;

        /// <summary>
        /// Certificate check installed as the process-wide ServicePointManager callback: returns
        /// true only when SslPolicyErrors is None, so a name mismatch, a chain error or a missing
        /// certificate rejects the connection.
        /// </summary>
        public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Order matters here: the environment default is read first so the AppUrl choice below can
        /// fall back to it, and the timeout is parsed before the client is built.
        /// </summary>
        public QuaraTorFactory(string AppUrl = null)
        {
            // EnvironmentFactory is called on every construction, even when an AppUrl is given and
            // the default goes unused.
            _DefaultUrl = EnvironmentFactory.CreateInstance().Create().ApiUrl;

            // The config key is read exactly as RequesTimeOut; when it is missing, the string
            // default 10 is parsed instead.
            string timeout = "10";
            if (ConfigurationManager.AppSettings["RequesTimeOut"] != null)
            {
                timeout = ConfigurationManager.AppSettings["RequesTimeOut"];
            }
            int to = 10;
            // When TryParse fails, the default already in RequestTimeOut stays, even though "to" is
            // reset to 0.
            if (timeout != string.Empty && int.TryParse(timeout, out to))
            {
                // Example: a setting of 30 sets 30 here, while a value such as 2.5 or abc fails
                // TryParse and leaves 10.
                RequestTimeOut = to;
            }

            // Only null selects the environment address; any other string, an empty one included,
            // becomes the base URL unchanged, with no trailing slash removed.
            if (AppUrl != null)
            {
                _WebApiUrl = AppUrl;
            }
            else
            {
                _WebApiUrl = _DefaultUrl;
            }

            // ServerCertificateValidationCallback is static, so each construction replaces
            // whatever callback the process had with this instance's CheckValidationResult.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            // The client built on this handler is what GetOrCreateHttpClient later finds non-null,
            // so its rebuild branch and the probe request in it are skipped for clients made here.
            _handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip
            };
            _httpClient = new HttpClient(_handler);
        }

        /// <summary>
        /// Supplies the shared client for every request method, rebuilding the handler and client
        /// only when they are null, then adding the default headers it still lacks. Once set they
        /// are not changed again, so a request still being sent on another thread never sees them
        /// change. Header failures are swallowed, so a request can go out without them.
        /// </summary>
        private HttpClient GetOrCreateHttpClient(bool KeepAlive = false)
        {
            // The handler is restored before the client check because a new HttpClient has to be
            // given a live handler.
            if (_handler == null)
            {
                _handler = new HttpClientHandler()
                {
                    AutomaticDecompression = DecompressionMethods.GZip
                };
            }
            if (_httpClient == null)
            {
                // When a client has to be rebuilt, the static certificate callback is set again,
                // matching the constructor.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                _httpClient = new HttpClient(_handler);

                // Probe request: GET base/Default is sent and waited on synchronously before any
                // default header exists; a non-success status makes EnsureSuccessStatusCode throw
                // out of this method, so the caller gets no client.
                HttpRequestMessage message = new HttpRequestMessage()
                {
                    Method = new HttpMethod("GET"),
                    RequestUri = new Uri(_WebApiUrl + "/Default")
                };
                // .Result blocks the calling thread until the probe's response headers arrive.
                _httpClient.SendAsync(message).Result.EnsureSuccessStatusCode();
            }

            try
            {
                //請不要使用其他HttpClient,此類使用單例模式
                //並在此調整Header屬性

                //Default
                if (!_httpClient.DefaultRequestHeaders.Contains("User-Agent"))
                {
                    // TryAddWithoutValidation stores the value as given without format checks; the
                    // Contains test keeps repeated calls from adding a second value.
                    _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "QuaraTor");
                }

                //Custom
                if (!_httpClient.DefaultRequestHeaders.Contains("RequestID"))
                {
                    // Built once per client: five hex characters from a new GUID followed by
                    // month, day, hour and minute without zero padding, e.g. GUID characters ab12c
                    // on March 5 at 14:07 give ab12c35147. Later calls find the header through
                    // Contains, so every later request of this client carries the same RequestID.
                    string RequestID = string.Format("{0}{1}{2}{3}{4}", Guid.NewGuid().ToString("N").Substring(5, 5), DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute);
                    _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("RequestID", RequestID);
                }

                //指定 keepAlive
                if (KeepAlive && !_httpClient.DefaultRequestHeaders.Connection.Contains("Keep-Alive"))
                {
                    // Once added, Keep-Alive stays in the Connection header for all later
                    // requests, including calls that pass KeepAlive false, since nothing here
                    // removes it.
                    _httpClient.DefaultRequestHeaders.Connection.Add("Keep-Alive");
                }
                //指定 TimeOut
                if (!_httpClient.DefaultRequestHeaders.Contains("TimeOut"))
                {
                    // Sent as the plain integer text, e.g. TimeOut: 10; the value is the one fixed
                    // at construction.
                    _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("TimeOut", RequestTimeOut.ToString());
                }
            }
            catch { }
            return _httpClient;
        }

        #region CreateUrlParams
        /// <summary>
        /// Turns parms into a query string: null or an empty GetParams gives an empty string,
        /// otherwise each entry becomes key=value with the value escaped by Uri.EscapeDataString
        /// and the key appended as it is. Example: a=1 and b=x y give ?a=1&amp;b=x%20y.
        /// </summary>
        private string CreateUrlParams(SyncRequestParam parms)
        {
            StringBuilder sb_param = new StringBuilder();
            if (parms != null && parms.GetParams.Count > 0)
            {
                // The question mark is written only when at least one pair follows, so callers can
                // append the result straight after Method.
                sb_param.Append("?");
                foreach (var item in parms.GetParams)
                {
                    // Each value is converted with ToString before escaping, and every pair ends
                    // with an ampersand that the TrimEnd below strips from the last one.
                    sb_param.Append(string.Format("{0}={1}&", item.Key, Uri.EscapeDataString(item.Value.ToString())));
                }
            }
            return sb_param.ToString().TrimEnd('&');
        }

        /// <summary>
        /// Reads a WebResponse body as text, picking the decoder from the Content-Encoding header
        /// by exact, case-sensitive match on gzip or deflate; any other value, or no header, reads
        /// the raw stream. A null response gives null. The caller owns the response and disposes
        /// it.
        /// </summary>
        private static string GetResponseContent(WebResponse response)
        {
            if (response != null)
            {
                // A missing header becomes an empty string so the comparisons below never see
                // null.
                string contentEncoding = response.Headers["Content-Encoding"] != null ? response.Headers["Content-Encoding"] : "";
                Stream dataStream = response.GetResponseStream();
                if (contentEncoding == "gzip")
                {
                    return new StreamReader(new System.IO.Compression.GZipStream(dataStream, System.IO.Compression.CompressionMode.Decompress)).ReadToEnd();
                }
                else if (contentEncoding == "deflate")
                {
                    return new StreamReader(new System.IO.Compression.DeflateStream(dataStream, System.IO.Compression.CompressionMode.Decompress)).ReadToEnd();
                }
                else
                {
                    // StreamReader without an encoding argument decodes as UTF-8 unless a byte
                    // order mark says otherwise.
                    return new StreamReader(dataStream).ReadToEnd();
                }
            }
            return null;
        }

        /// <summary>
        /// Create HttpContent for Request
        /// </summary>
        private HttpContent JsonContent<TSendEntity>(TSendEntity content) where TSendEntity : class, new()
        {
            // The body is the Json.NET serialization of content; setting ContentType to a bare
            // application/json drops the charset parameter StringContent would otherwise send,
            // while the bytes stay UTF-8.
            return new StringContent(JsonConvert.SerializeObject(content))
            {
                Headers = { ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json") }
            };
        }
        /// <summary>
        /// Builds a form body from key/value pairs encoded by FormUrlEncodedContent; the content
        /// type set here is the same media type that class already uses.
        /// </summary>
        private HttpContent FormUrlContent(IEnumerable<KeyValuePair<string, string>> content)
        {
            return new FormUrlEncodedContent(content)
            {
                Headers = { ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded") }
            };
        }
        #endregion

        #region Http方法
        /// <summary>
        /// 同步方法GET
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="CallBack"></param>
        public void SyncHttpGet(string Method, SyncRequestParam parms, Action<ResponseEntity> CallBack, bool KeepAlive = false)
        {
            Task<HttpResponseMessage> t = null;
            // Header setup runs here, before the URL is built, so the first request already
            // carries the default headers.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            try
            {
                string urlparm = CreateUrlParams(parms);
                PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));

                t = _httpClient.GetAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm));
                // Wait rethrows a fault or a cancellation as AggregateException, so past this line
                // the task has completed successfully.
                t.Wait();
                if (t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.IsCompleted)
                    {
                        // The read is completed through sr.Result inside PrintDebug's argument, so
                        // the body is fully read before the null test.
                        Task<string> sr = t.Result.Content.ReadAsStringAsync();
                        PrintDebug(Method, sr.Result);
                        if (sr != null)
                        {
                            // Json.NET maps the reply onto ResponseEntity; malformed JSON throws
                            // and reaches RequestFailed, which calls CallBack with an empty
                            // entity.
                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(sr.Result);
                            // A null CallBack throws here; the catch below then has no callback
                            // to answer.
                            CallBack.Invoke(entity);
                        }
                        else
                        {
                            CallBack.Invoke(new ResponseEntity());
                        }
                    }
                }
                else
                {
                    CallBack.Invoke(new ResponseEntity());
                }

            }
            catch (Exception ex)
            {
                RequestFailed(Method, ex.Message, CallBack);
            }
            finally
            {
                // The finally runs on both paths; t is still null if GetAsync itself threw before
                // returning a task.
                if (t != null) t.Dispose();
            }


        }

        /// <summary>
        /// 異步方法GET
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="CallBack"></param>
        public void ASyncHttpGet(string Method, SyncRequestParam parms, Action<ResponseEntity> CallBack, bool KeepAlive = false)
        {
            // Returns once the task is started, and CallBack runs later from a continuation.
            // Unlike the blocking GET, a non-success status counts as a failure here, so CallBack
            // then gets an empty entity.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                Task<HttpResponseMessage> t = null;
                // The try covers only building the URL and starting GetAsync; an error there is
                // swallowed without CallBack being called, while errors after the send are handled
                // by the continuations.
                try
                {
                    string urlparm = CreateUrlParams(parms);
                    _httpClient.GetAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm))
                    .ContinueWith(getTask =>
                    {
                        // A faulted or cancelled send lands in the else branch, which passes the
                        // task status and the exception text to RequestFailed.
                        if (getTask.Status == TaskStatus.RanToCompletion)
                        {
                            var response = getTask.Result;
                            if (response.IsSuccessStatusCode)
                            {
                                // Faults of this continuation, such as a failed read, bad JSON or
                                // an exception thrown by CallBack itself, are caught by the
                                // OnlyOnFaulted continuation, which then calls CallBack again with
                                // an empty entity.
                                response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                                {
                                    // readTask.Result rethrows a failed read as AggregateException
                                    // before CallBack is checked, sending it to the fault
                                    // continuation.
                                    PrintDebug(Method, readTask.Result);
                                    if (CallBack != null)
                                    {
                                        if (readTask != null)
                                        {
                                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                            CallBack.Invoke(entity);
                                        }
                                        else
                                        {
                                            CallBack.Invoke(new ResponseEntity());
                                        }
                                    }
                                }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                            }
                            else
                            {
                                // Reached for any status outside 200 to 299, for example 404 or
                                // 500.
                                RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                            }
                        }
                        else
                        {
                            // When no exception is attached, for example on cancellation, the text
                            // none is logged in its place.
                            RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", getTask.Status, getTask.Exception != null ? getTask.Exception.ToString() : "none"), CallBack);
                        }
                    });
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            });
        }

        /// <summary>
        /// 同步方法GET
        /// </summary>
        /// <param name="Method"></param>
        public ResponseEntity SyncHttpGet(string Method, SyncRequestParam parms, bool KeepAlive = false)
        {
            // Runs the request on a separate task and blocks on Wait, returning the deserialized
            // reply; status codes are not checked, so an error body is deserialized like a success
            // one.
            try
            {
                _httpClient = GetOrCreateHttpClient(KeepAlive);
                ResponseEntity entity = new ResponseEntity();
                Exception error = null;
                // The lambda writes the captured locals entity and error, which are read only
                // after Wait returns, so the worker has finished setting them by then.
                Task.Factory.StartNew(() =>
                {
                    Task<HttpResponseMessage> t = null;
                    try
                    {
                        string urlparm = CreateUrlParams(parms);
                        PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));

                        t = _httpClient.GetAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm));
                        // t.Result blocks the worker until the response headers arrive; a failed
                        // send throws AggregateException, which the catch stores in error.
                        var sr = t.Result.Content.ReadAsStringAsync();
                        if (sr != null)
                        {
                            entity = JsonConvert.DeserializeObject<ResponseEntity>(sr.Result);
                        }
                        else
                        {
                            entity = new ResponseEntity();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception is kept; the check after Wait turns it into a
                        // QuaraTorException carrying the innermost message.
                        error = ex;
                    }
                    finally
                    {
                        if (t != null) t.Dispose();
                    }
                }).Wait();
                // A failed request is not answered with an empty entity.
                if (error != null) throw new QuaraTorException(error.GetBaseException().Message, error);
                return entity;
            }
            catch (Exception ex)
            {
                // Errors reach here wrapped with their message only, without the inner exception.
                throw new QuaraTorException(ex.Message);
            }
        }

        /// <summary>
        /// 同步方法POST 指定url
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="content"></param>
        public ResponseEntity SyncHttpPost<TSendEntity>(string Method, TSendEntity content, SyncRequestParam urlParms, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // No outer try here, so the QuaraTorException below keeps the original exception as
            // InnerException, and a failure inside GetOrCreateHttpClient escapes unwrapped.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            ResponseEntity entity = new ResponseEntity();
            Exception error = null;
            Task.Factory.StartNew(() =>
            {
                Task<HttpResponseMessage> t = null;
                try
                {

                    // content is serialized once for this log text and again by JsonContent for
                    // the body.
                    PrintDebug(string.Format("URL:{0}/{1},UrlParams{2},Body:{3}", _WebApiUrl, Method, urlParms, JsonContentDebug<TSendEntity>(content)));

                    // urlParms goes into the URL through string.Format, which uses its ToString
                    // rather than CreateUrlParams, so whatever that method yields follows Method
                    // directly; a null urlParms posts to base/Method.
                    if (urlParms != null)
                    {
                        t = _httpClient.PostAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlParms), JsonContent<TSendEntity>(content));
                    }
                    else
                    {
                        t = _httpClient.PostAsync(string.Format("{0}/{1}", _WebApiUrl, Method), JsonContent<TSendEntity>(content));
                    }

                    // Blocks the worker on the response; the status code is not checked, so any
                    // body is deserialized.
                    var sr = t.Result.Content.ReadAsStringAsync();
                    if (sr != null)
                    {
                        entity = JsonConvert.DeserializeObject<ResponseEntity>(sr.Result);
                    }
                    else
                    {
                        entity = new ResponseEntity();
                    }
                }
                catch (Exception ex)
                {
                    // Stored for the caller thread, which rethrows it wrapped after Wait returns.
                    error = ex;
                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            }).Wait();
            // A failed request is not answered with an empty entity.
            if (error != null) throw new QuaraTorException(error.GetBaseException().Message, error);
            return entity;
        }

        /// <summary>
        /// 同步方法PUT 指定url
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="content"></param>
        public ResponseEntity SyncHttpPut<TSendEntity>(string Method, TSendEntity content, SyncRequestParam urlParms, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // Same flow as the blocking POST but sent with PUT; here an outer catch rewraps any
            // error, including the QuaraTorException thrown below, with its message only.
            try
            {
                _httpClient = GetOrCreateHttpClient(KeepAlive);
                ResponseEntity entity = new ResponseEntity();
                Exception error = null;

                Task.Factory.StartNew(() =>
                {
                    Task<HttpResponseMessage> t = null;
                    try
                    {

                        PrintDebug(string.Format("URL:{0}/{1},UrlParams{2},Body:{3}", _WebApiUrl, Method, urlParms, JsonContentDebug<TSendEntity>(content)));

                        // As in the blocking POST, urlParms enters the URL through its ToString,
                        // not through CreateUrlParams.
                        if (urlParms != null)
                        {
                            t = _httpClient.PutAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlParms), JsonContent<TSendEntity>(content));
                        }
                        else
                        {
                            t = _httpClient.PutAsync(string.Format("{0}/{1}", _WebApiUrl, Method), JsonContent<TSendEntity>(content));
                        }

                        var sr = t.Result.Content.ReadAsStringAsync();
                        // The body is read and logged before the null test, so the read has
                        // completed by then.
                        PrintDebug(Method, sr.Result);
                        if (sr != null)
                        {
                            entity = JsonConvert.DeserializeObject<ResponseEntity>(sr.Result);
                        }
                        else
                        {
                            entity = new ResponseEntity();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is rethrown from the calling thread once Wait returns.
                        error = ex;
                    }
                    finally
                    {
                        if (t != null) t.Dispose();
                    }
                }).Wait();
                // A failed request is not answered with an empty entity.
                if (error != null) throw new QuaraTorException(error.GetBaseException().Message, error);
                return entity;
            }
            catch (Exception ex)
            {
                throw new QuaraTorException(ex.Message);
            }
        }

        /// <summary>
        /// Posts form fields as application/x-www-form-urlencoded to base/Method with no query
        /// string. TSendEntity does not appear in the parameters, so callers have to name it
        /// explicitly.
        /// </summary>
        public void ASyncHttpPostByForm<TSendEntity>(string Method, IEnumerable<KeyValuePair<string, string>> content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            // No try surrounds the send inside the task: if building the form content or starting
            // PostAsync throws, the started task faults, nothing waits on it, and CallBack is not
            // called.
            Task.Factory.StartNew(() =>
            {
                _httpClient.PostAsync(string.Format("{0}/{1}", _WebApiUrl, Method), FormUrlContent(content))
                .ContinueWith(postTask =>
                {
                    // Same three outcomes as the other callback methods: a successful reply is
                    // deserialized, while a non-success status or a failed send goes to
                    // RequestFailed.
                    if (postTask.Status == TaskStatus.RanToCompletion)
                    {
                        var response = postTask.Result;
                        if (response.IsSuccessStatusCode)
                        {
                            response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                            {
                                if (CallBack != null)
                                {
                                    if (readTask != null)
                                    {
                                        var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                        CallBack.Invoke(entity);
                                    }
                                    else
                                    {
                                        CallBack.Invoke(new ResponseEntity());
                                    }
                                }
                            }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else
                        {
                            // The status code, such as 401, is included in the failure text passed
                            // to RequestFailed.
                            RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                        }
                    }
                    else
                    {
                        RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", postTask.Status, postTask.Exception != null ? postTask.Exception.ToString() : "none"), CallBack);
                    }
                });
            });

        }

        /// <summary>
        /// 異步方法POST
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="content"></param>
        /// <param name="CallBack"></param>
        public void ASyncHttpPost<TSendEntity>(string Method, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // Posts content as JSON to base/Method without a query string; the task chain is not
            // kept, so the caller learns of completion only through CallBack.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                // JsonContent runs inside the started task, so changes the caller makes to content
                // after this method returns can still reach the body.
                _httpClient.PostAsync(string.Format("{0}/{1}", _WebApiUrl, Method), JsonContent<TSendEntity>(content))
                .ContinueWith(postTask =>
                {
                    if (postTask.Status == TaskStatus.RanToCompletion)
                    {
                        // This logs only after the request completes, so a failed send logs
                        // through RequestFailed alone.
                        PrintDebug(string.Format("URL:{0}/{1},Body:{2}", _WebApiUrl, Method, JsonContentDebug<TSendEntity>(content)));
                        // The response is taken only after the status check, since Result on a
                        // faulted task would throw.
                        var response = postTask.Result;
                        if (response.IsSuccessStatusCode)
                        {
                            response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                            {
                                if (CallBack != null)
                                {
                                    if (readTask != null)
                                    {
                                        var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                        CallBack.Invoke(entity);
                                    }
                                    else
                                    {
                                        CallBack.Invoke(new ResponseEntity());
                                    }
                                }
                            }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                        }
                    }
                    else
                    {
                        RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", postTask.Status, postTask.Exception != null ? postTask.Exception.ToString() : "none"), CallBack);
                    }
                });
            });

        }

        /// <summary>
        /// 異步方法POST 指定url
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="content"></param>
        /// <param name="CallBack"></param>
        public void ASyncHttpPost<TSendEntity>(string Method, SyncRequestParam parms, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // Like the previous overload but appends the query string from CreateUrlParams, so
            // parms is sent as escaped key=value text rather than through ToString.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                string urlparm = CreateUrlParams(parms);
                _httpClient.PostAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm), JsonContent<TSendEntity>(content))
                .ContinueWith(postTask =>
                {
                    if (postTask.Status == TaskStatus.RanToCompletion)
                    {
                        PrintDebug(string.Format("URL:{0}/{1},Body:{2}", _WebApiUrl, Method, JsonContentDebug<TSendEntity>(content)));
                        var response = postTask.Result;
                        if (response.IsSuccessStatusCode)
                        {
                            // The read continuation and its fault handler follow the same rules as
                            // in ASyncHttpGet, including a second CallBack call when the first one
                            // throws.
                            response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                            {
                                if (CallBack != null)
                                {
                                    if (readTask != null)
                                    {
                                        var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                        CallBack.Invoke(entity);
                                    }
                                    else
                                    {
                                        CallBack.Invoke(new ResponseEntity());
                                    }
                                }
                            }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                        }
                    }
                    else
                    {
                        RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", postTask.Status, postTask.Exception != null ? postTask.Exception.ToString() : "none"), CallBack);
                    }
                });
            });

        }

        /// <summary>
        /// 同步方法POST 指定url
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="parms"></param>
        /// <param name="content"></param>
        /// <param name="CallBack"></param>
        public void SyncHttpPost<TSendEntity>(string Method, SyncRequestParam parms, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // This returns as soon as the task is started; the task then blocks on the reply and
            // invokes CallBack. The status code is not checked, so error bodies are deserialized,
            // and any exception, one from CallBack included, reaches RequestFailed with its
            // message.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                // The URL is built and logged outside the try, so an exception from
                // CreateUrlParams faults the task without CallBack being called.
                string urlparm = CreateUrlParams(parms);
                PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));
                PrintDebug(JsonContentDebug<TSendEntity>(content));

                Task<HttpResponseMessage> t = null;
                try
                {
                    t = _httpClient.PostAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm), JsonContent<TSendEntity>(content));
                    // t.Result blocks the worker task, not the caller.
                    var sr = t.Result.Content.ReadAsStringAsync();
                    PrintDebug(Method, sr.Result);
                    if (CallBack != null)
                    {
                        if (sr != null)
                        {
                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(sr.Result);
                            CallBack.Invoke(entity);
                        }
                        else
                        {
                            CallBack.Invoke(new ResponseEntity());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only ex.Message is passed on; for a failed send this is the
                    // AggregateException's own message.
                    RequestFailed(Method, ex.Message, CallBack);
                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            });
        }

        /// <summary>
        /// 包含url的表单傳輸，內容為空
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="parms"></param>
        /// <param name="CallBack"></param>
        /// <param name="KeepAlive"></param>
        public void ASyncHttpPostWithUrl(string Method, SyncRequestParam parms, Action<ResponseEntity> CallBack, bool KeepAlive = false)
        {
            // Sends a POST with no body, so all data travels in the query string built by
            // CreateUrlParams.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                Task<HttpResponseMessage> t = null;
                try
                {
                    string urlparm = CreateUrlParams(parms);
                    PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));

                    // Passing null content sends the request without a body; the continuation
                    // rules match ASyncHttpGet.
                    _httpClient.PostAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm), null)
                    .ContinueWith(postTask =>
                    {
                        if (postTask.Status == TaskStatus.RanToCompletion)
                        {
                            var response = postTask.Result;
                            if (response.IsSuccessStatusCode)
                            {
                                response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                                {
                                    PrintDebug(Method, readTask.Result);
                                    if (CallBack != null)
                                    {
                                        if (readTask != null)
                                        {
                                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                            CallBack.Invoke(entity);
                                        }
                                        else
                                        {
                                            CallBack.Invoke(new ResponseEntity());
                                        }
                                    }
                                }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                            }
                            else
                            {
                                // A non-success status gives CallBack an empty entity rather than
                                // the deserialized error body.
                                RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                            }
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", postTask.Status, postTask.Exception != null ? postTask.Exception.ToString() : "none"), CallBack);
                        }
                    });
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            });
        }

        /// <summary>
        /// Sends DELETE to base/Method plus the query from CreateUrlParams, with no body, and
        /// reports through CallBack under the same rules as ASyncHttpGet.
        /// </summary>
        public void ASyncHttpDelete(string Method, SyncRequestParam parms, Action<ResponseEntity> CallBack, bool KeepAlive = false)
        {
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                Task<HttpResponseMessage> t = null;
                try
                {
                    string urlparm = CreateUrlParams(parms);
                    PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));
                    // DeleteAsync has no content parameter, which is why the overload with a body
                    // builds an HttpRequestMessage instead.
                    _httpClient.DeleteAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm))
                    .ContinueWith(deleteTask =>
                    {
                        if (deleteTask.Status == TaskStatus.RanToCompletion)
                        {
                            var response = deleteTask.Result;
                            if (response.IsSuccessStatusCode)
                            {
                                response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                                {
                                    PrintDebug(Method, readTask.Result);
                                    if (CallBack != null)
                                    {
                                        if (readTask != null)
                                        {
                                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                            CallBack.Invoke(entity);
                                        }
                                        else
                                        {
                                            CallBack.Invoke(new ResponseEntity());
                                        }
                                    }
                                }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                            }
                            else
                            {
                                RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                            }
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", deleteTask.Status, deleteTask.Exception != null ? deleteTask.Exception.ToString() : "none"), CallBack);
                        }
                    });
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            });
        }

        /// <summary>
        /// DELETE with a JSON body: the request message is built by hand because DeleteAsync takes
        /// no content; query parameters come from CreateUrlParams as in the body-less overload.
        /// </summary>
        public void ASyncHttpDelete<TSendEntity>(string Method, SyncRequestParam parms, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                Task<HttpResponseMessage> t = null;
                try
                {
                    string urlparm = CreateUrlParams(parms);
                    PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));
                    HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Delete, string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm));
                    // Content is attached after the message is built; JsonContent infers
                    // TSendEntity from content.
                    requestMessage.Content = JsonContent(content);
                    // SendAsync goes through the shared client, so the default headers added in
                    // GetOrCreateHttpClient apply to this message too.
                    _httpClient.SendAsync(requestMessage)
                    .ContinueWith(deleteTask =>
                    {
                        if (deleteTask.Status == TaskStatus.RanToCompletion)
                        {
                            var response = deleteTask.Result;
                            if (response.IsSuccessStatusCode)
                            {
                                response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                                {
                                    PrintDebug(Method, readTask.Result);
                                    if (CallBack != null)
                                    {
                                        if (readTask != null)
                                        {
                                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                            CallBack.Invoke(entity);
                                        }
                                        else
                                        {
                                            CallBack.Invoke(new ResponseEntity());
                                        }
                                    }
                                }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                            }
                            else
                            {
                                RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                            }
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", deleteTask.Status, deleteTask.Exception != null ? deleteTask.Exception.ToString() : "none"), CallBack);
                        }
                    });
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            });
        }

        /// <summary>
        /// 異步方法PUT
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="content"></param>
        /// <param name="CallBack"></param>
        public void ASyncHttpPut<TSendEntity>(string Method, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // PUT with a JSON body to base/Method and no query string; the log line with the body
            // is written before the send, unlike ASyncHttpPost, which logs only after it
            // completes.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                PrintDebug(string.Format("URL:{0}/{1},Body:{2}", _WebApiUrl, Method, JsonContentDebug<TSendEntity>(content)));
                _httpClient.PutAsync(string.Format("{0}/{1}", _WebApiUrl, Method), JsonContent<TSendEntity>(content))
                .ContinueWith(putTask =>
                {
                    if (putTask.Status == TaskStatus.RanToCompletion)
                    {
                        var response = putTask.Result;
                        if (response.IsSuccessStatusCode)
                        {
                            response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                            {
                                PrintDebug(Method, readTask.Result);
                                if (CallBack != null)
                                {
                                    if (readTask != null)
                                    {
                                        var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                        CallBack.Invoke(entity);
                                    }
                                    else
                                    {
                                        CallBack.Invoke(new ResponseEntity());
                                    }
                                }
                            }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                        }
                    }
                    else
                    {
                        RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", putTask.Status, putTask.Exception != null ? putTask.Exception.ToString() : "none"), CallBack);
                    }
                });
            });

        }

        /// <summary>
        /// 異步方法PUT 指定url
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="content"></param>
        /// <param name="CallBack"></param>
        public void ASyncHttpPut<TSendEntity>(string Method, SyncRequestParam parms, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false) where TSendEntity : class, new()
        {
            // Same as the previous PUT but with a query string from CreateUrlParams; the log line
            // adds Task.CurrentId, the id of the started task, to tell concurrent calls apart.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                string urlparm = CreateUrlParams(parms);

                PrintDebug(string.Format("URL:{0}/{1}/{2},Body:{3},CurrentTaskId:{4}", _WebApiUrl, Method, urlparm, JsonContentDebug<TSendEntity>(content), Task.CurrentId));
                _httpClient.PutAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm), JsonContent<TSendEntity>(content))
                .ContinueWith(putTask =>
                {
                    if (putTask.Status == TaskStatus.RanToCompletion)
                    {
                        var response = putTask.Result;
                        if (response.IsSuccessStatusCode)
                        {
                            response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                            {
                                PrintDebug(Method, readTask.Result);
                                if (CallBack != null)
                                {
                                    if (readTask != null)
                                    {
                                        var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                        CallBack.Invoke(entity);
                                    }
                                    else
                                    {
                                        CallBack.Invoke(new ResponseEntity());
                                    }
                                }
                            }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                        }
                    }
                    else
                    {
                        RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", putTask.Status, putTask.Exception != null ? putTask.Exception.ToString() : "none"), CallBack);
                    }
                });
            });

        }

        /// <summary>
        /// 異步方法PUT
        /// </summary>
        /// <param name="Method"></param>
        /// <param name="CallBack"></param>
        public void ASyncHttpPut(string Method, SyncRequestParam parms, Action<ResponseEntity> CallBack, bool KeepAlive = false)
        {
            // PUT with no body, only a query string, otherwise following the outcome rules of
            // ASyncHttpGet.
            _httpClient = GetOrCreateHttpClient(KeepAlive);
            Task.Factory.StartNew(() =>
            {
                Task<HttpResponseMessage> t = null;
                try
                {
                    string urlparm = CreateUrlParams(parms);
                    PrintDebug(string.Format("URL:{0}/{1}/{2}", _WebApiUrl, Method, urlparm));

                    // Null content sends the PUT without a body.
                    _httpClient.PutAsync(string.Format("{0}/{1}{2}", _WebApiUrl, Method, urlparm), null)
                    .ContinueWith(putTask =>
                    {
                        if (putTask.Status == TaskStatus.RanToCompletion)
                        {
                            var response = putTask.Result;
                            if (response.IsSuccessStatusCode)
                            {
                                response.Content.ReadAsStringAsync().ContinueWith(readTask =>
                                {
                                    PrintDebug(Method, readTask.Result);
                                    if (CallBack != null)
                                    {
                                        if (readTask != null)
                                        {
                                            var entity = JsonConvert.DeserializeObject<ResponseEntity>(readTask.Result);
                                            CallBack.Invoke(entity);
                                        }
                                        else
                                        {
                                            CallBack.Invoke(new ResponseEntity());
                                        }
                                    }
                                }).ContinueWith(readFault => RequestFailed(Method, readFault.Exception.ToString(), CallBack), TaskContinuationOptions.OnlyOnFaulted);
                            }
                            else
                            {
                                RequestFailed(Method, string.Format("Status Code:{0}, Body:{1}", response.StatusCode, response.Content), CallBack);
                            }
                        }
                        else
                        {
                            RequestFailed(Method, string.Format("Status:{0}, IsFaulted:{1}", putTask.Status, putTask.Exception != null ? putTask.Exception.ToString() : "none"), CallBack);
                        }
                    });
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    if (t != null) t.Dispose();
                }
            });
        }

        /// <summary>
        /// This overload bypasses the shared HttpClient, so none of the default headers or the gzip
        /// handler apply. It uses WebRequest with its own 30-second timeout and a body written
        /// directly. All errors, including non-2xx replies that GetResponse throws as WebException,
        /// reach CallBack through RequestFailed.
        /// </summary>
        public void ASyncHttpDelete<TSendEntity>(string Method, TSendEntity content, Action<ResponseEntity> CallBack, bool KeepAlive = false)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The URL carries no query string; the method, timeout and content type are
                    // all set before the request stream is opened, because WebRequest rejects such
                    // changes once writing has begun.
                    WebRequest request = WebRequest.Create(string.Format("{0}/{1}", _WebApiUrl, Method));
                    request.Method = "DELETE";
                    // Timeout is in milliseconds: 30000 is 30 seconds, and it covers both
                    // GetRequestStream and GetResponse.
                    request.Timeout = 30000;
                    request.ContentType = "application/json";

                    // The request stream is opened even when content is null, so a DELETE with an
                    // empty body is sent. The stream is closed before GetResponse.
                    Stream stream = request.GetRequestStream();
                    if (content != null)
                    {
                        string jsonStr = JsonConvert.SerializeObject(content);
                        // Encoding.UTF8.GetBytes writes the JSON as UTF-8 without a byte order
                        // mark.
                        byte[] jsonDataBytes = Encoding.UTF8.GetBytes(jsonStr);
                        stream.Write(jsonDataBytes, 0, jsonDataBytes.Length);
                    }
                    stream.Close();

                    // The using closes the response once GetResponseContent has read its body.
                    using (WebResponse response = request.GetResponse())
                    {
                        string result = GetResponseContent(response);
                        // An empty or missing body gives CallBack a new empty entity instead of
                        // Json.NET's result.
                        if (!string.IsNullOrEmpty(result))
                        {
                            // CallBack is not null-checked here; a null CallBack throws, and
                            // RequestFailed then finds no callback to call.
                            CallBack.Invoke(JsonConvert.DeserializeObject<ResponseEntity>(result));
                        }
                        else
                        {
                            CallBack.Invoke(new ResponseEntity());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only ex.Message is passed on, for example the WebException message for a 404
                    // reply or a timeout.
                    RequestFailed(Method, ex.Message, CallBack);
                }
            });
        }
        #endregion

        #region Remote Debug

        /// <summary>
        /// Common failure path for the callback methods: logs the message, then hands CallBack a
        /// new default ResponseEntity, so to callers a failure looks like an empty reply. A null
        /// CallBack is skipped.
        /// </summary>
        private void RequestFailed(string Method, string FailMsg, Action<ResponseEntity> CallBack)
        {
            PrintDebug(Method, FailMsg);
            if (CallBack != null)
            {
                CallBack.Invoke(new ResponseEntity());
            }
        }
        private void PrintDebug(string value)
        {

        }

        private void PrintDebug(string methodurl, string value)
        {

        }

        /// <summary>
        /// Serializes content the same way JsonContent does, giving the text used in the log lines.
        /// </summary>
        private string JsonContentDebug<TSendEntity>(TSendEntity content) where TSendEntity : class, new()
        {
            return JsonConvert.SerializeObject(content);
        }
        #endregion
    }
}
