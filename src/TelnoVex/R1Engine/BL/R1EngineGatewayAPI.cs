/*
 * Connects this point-of-sale code to a remote HTTP engine through one lazily created object, and
 * most of its state lives in static fields. One of the two Init overloads loads the connection
 * settings, AuthenticationSignin puts an Authorization header on the shared HttpClient, and the
 * generic Get, Post, Put and Filter helpers send JSON, sign in again and retry once after a 401,
 * and report the outcome in a result object rather than throwing. Thin endpoint methods choose a
 * path and a helper for customers, fidelity, prizes, promotions, vouchers, sales and unread store
 * movements. Mapping methods turn local DataRows, DataSets and sale objects into engine contracts
 * and back, and they run SQL against the local Database for sizes, barcodes, seasons, payment
 * kinds and linked sales. RegistraVendita(Vendita, DataSet) chains these steps to push one sale
 * and its fidelity, prize and promotion movements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TadOne.BusinessObjects;
using TadOne.Common.Data;
using System.Net.Http;
using Newtonsoft.Json;
using System.Data;
using TadOne.Common.Logging;
using System.Security.Authentication;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Contracts.Phygital;
using TelnoVex.R1Engine.BL.Contracts.Voucher;
using TelnoVex.R1Engine.PRM.Contracts.Requests;
using TelnoVex.R1Engine.PRM.Entities.Base;
using TelnoVex.R1Engine.PRM.Contracts.Responses;
using TelnoVex.R1Engine.PRM.Contracts.Clusters.VisitaPremiata;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using TelnoVex.R1Engine.BL.Enums;
using TelnoVex.R1Engine.Enums;

namespace TelnoVex.R1Engine.BL
{
    /// <summary>
    /// The private constructor means instances come only from GetInstance. Because the fields are
    /// static, every caller in the process reads and changes the same URL, credentials, token,
    /// HttpClient and microservice cache.
    /// </summary>
    public sealed class R1EngineGatewayAPI
    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses thread-safe, run-once initialization, so
        /// the private constructor runs on the first GetInstance call. That constructor resets the
        /// static fields, so no static value should be set before the first GetInstance.
        /// </summary>
        private static readonly Lazy<R1EngineGatewayAPI>
            lazy =
            new Lazy<R1EngineGatewayAPI>
                (() => new R1EngineGatewayAPI());
        /// <summary>
        /// Either Init overload sets this to true after it fills the settings. Later Init calls
        /// return at once, so the URL, credentials and on/off flag stay fixed for the life of the
        /// process.
        /// </summary>
        public static bool Initialized { get; private set; }
        /// <summary>
        /// This is the cache of microservices the engine reports. An empty list means it is not
        /// loaded yet: InitMicroservicesInfo and HasMicroservice both fetch again while it is
        /// empty, and neither reloads it once it holds entries.
        /// </summary>
        private static List<MicroserviceInfoContract> MicroservicesInstalled { get; set; } = new List<MicroserviceInfoContract>();
        /// <summary>
        /// The base address. Every API path in this class starts with a slash and is appended as it
        /// is, so the full URL is this value followed by the path.
        /// </summary>
        private static string engineURL { get; set; }
        private static string engineUID { get; set; }
        private static string enginePWD { get; set; }
        private static string engineCMP { get; set; }
        private static string engineSCH { get; set; }
        /// <summary>
        /// When false, every HTTP helper returns before it builds a request, and RegistraVendita,
        /// AggiornaVendita and the MakeCliente methods then ask HasMicroservice instead.
        /// </summary>
        private static bool engineON { get; set; }
        /// <summary>
        /// AuthenticationSignin replaces this client on every sign-in attempt, so the Authorization
        /// header and the 10-second timeout belong to the newest instance. The helpers read the
        /// property again for their retry, so the retry uses the new client.
        /// </summary>
        private static HttpClient oHttpClient { get; set; }
        /// <summary>
        /// An empty string means not signed in. It is cleared at the start of every sign-in attempt
        /// and set only when the sign-in returns 200.
        /// </summary>
        private static string token { get; set; }
        /// <summary>
        /// The last segment of the sign-in path. Init(whsCode, database) fixes it to "signin", and
        /// the other Init overload takes it from the caller.
        /// </summary>
        private static string signinAction { get; set; }
        /// <summary>
        /// Used both as the logging target and for the local SQL lookups. It is null until an Init
        /// runs, so GetSKU, GetMisura, GetPeriodo, GetBaseIdAnnullato and GetTipoPagamento need
        /// Init first.
        /// </summary>
        private static Database Database { get; set; }
        /// <summary>
        /// Used as the monitor for both Init bodies, so the configuration writes of two concurrent
        /// first calls do not interleave.
        /// </summary>
        private static object LockInit = new object();
        public static R1EngineGatewayAPI GetInstance()
        {
            return lazy.Value;
        }
        /// <summary>
        /// Gives static callers the on/off switch without calling GetInstance.
        /// </summary>
        public static bool R1engineON => engineON;
        /// <summary>
        /// Reads the engine settings for one store code from DBProperties under the "RetailOne"
        /// section. It signs in at once when the engine is on and then loads the microservice list.
        /// Only the first Init of either overload has any effect.
        /// </summary>
        public void Init(string whsCode, Database database)
        {
            if (Initialized)
                return;

            lock (LockInit)
            {
                // The configuration must be loaded from the database's connection string before
                // the GetStringValue reads below can return stored values.
                DBProperties.GetInstance().LoadConfiguration(database.ConnectionString);
                signinAction = "signin";
                engineURL = DBProperties.GetInstance().GetStringValue(whsCode, "R1ENGINEURL", "RetailOne");
                engineUID = DBProperties.GetInstance().GetStringValue(whsCode, "R1ENGINEUID", "RetailOne");
                enginePWD = DBProperties.GetInstance().GetStringValue(whsCode, "R1ENGINEPWD", "RetailOne");
                engineCMP = DBProperties.GetInstance().GetStringValue(whsCode, "R1ENGINECMP", "RetailOne");
                engineSCH = DBProperties.GetInstance().GetStringValue(whsCode, "R1ENGINESCH", "RetailOne");
                // The engine is on only when the stored value is exactly "1"; any other value
                // leaves engineON false.
                engineON = DBProperties.GetInstance().GetStringValue(whsCode, "R1ENGINEON", "RetailOne") == "1";
                Initialized = true;
                Database = database;
                // The constructor leaves token as "", and only a successful sign-in changes it, so
                // a first Init with the engine on signs in here. With the engine off no request is
                // made, and the microservice fetch below also returns without a request.
                if (token == "" && engineON)
                {
                    AuthenticationSignin();
                }
                InitMicroservicesInfo();
            }
        }
        /// <summary>
        /// Uses settings supplied by the caller instead of the store configuration, and always
        /// turns the engine on. No sign-in happens here, so the first request, the microservice
        /// fetch, goes out without an Authorization header and depends on the helpers' 401 sign-in
        /// and retry.
        /// </summary>
        public void Init(string url, string uid, string password, string company, string sch, string signinAction, Database database)
        {
            if (Initialized)
                return;

            lock (LockInit)
            {
                DBProperties.GetInstance().LoadConfiguration(database.ConnectionString);
                // The class name is required because the parameter signinAction hides the static
                // property of the same name.
                R1EngineGatewayAPI.signinAction = signinAction;
                engineURL = url;
                engineUID = uid;
                enginePWD = password;
                engineCMP = company;
                engineSCH = sch;
                engineON = true;
                Initialized = true;
                Database = database;
                InitMicroservicesInfo();
            }
        }
       
        /// <summary>
        /// Runs at the end of both Init overloads. A list that already holds entries is kept. A
        /// failed fetch leaves the list empty, so HasMicroservice fetches again on its first call.
        /// </summary>
        private void InitMicroservicesInfo()
        {
            if (MicroservicesInstalled.Any())
                return;
            var cr = FetchMicroservicesInfo();
            if (!cr.httpResult)
                return;
            MicroservicesInstalled.Clear();
            MicroservicesInstalled.AddRange(cr.contract);
        }
        /// <summary>
        /// Runs once, through the Lazy field. Setting token to "" makes the token check in
        /// Init(whsCode, database) true on the first call. The engine stays off until an Init sets
        /// the flag.
        /// </summary>
        private R1EngineGatewayAPI()
        {
            Initialized = false;
            engineURL = "";
            engineUID = "";
            enginePWD = "";
            engineCMP = "";
            engineSCH = "";
            engineON = false;
            oHttpClient = new HttpClient();
            token = "";
        }
        /// <summary>
        /// Returns true only when the engine is on and the sign-in POST answers 200. It always
        /// builds a new HttpClient first, so after a failed attempt the client has no Authorization
        /// header and token stays empty. A non-200 reply returns false without a log entry.
        /// Timeouts, network errors and bad JSON are logged, and false is returned. .Result blocks
        /// the calling thread for up to the 10-second timeout.
        /// </summary>
        public bool AuthenticationSignin()
        {
            var result = false;
            try
            {
                if (!engineON)
                {
                    return result;
                }
                oHttpClient = new HttpClient();
                oHttpClient.Timeout = TimeSpan.FromSeconds(10);
                token = "";
                SignInRequest request = new SignInRequest
                {
                    CompanyKey = engineCMP,
                    Password = enginePWD,
                    UserId = 0,
                    UserName = engineUID
                };
                // The path is the base URL, then /api/authentication/, then the action, for
                // example "/api/authentication/signin" when the first Init overload was used.
                string uri = engineURL + "/api/authentication/" + signinAction;
                HttpResponseMessage response = oHttpClient.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json")).Result;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // A 200 body without TokenInfo makes the next line throw. The catch below logs
                    // it, and the method returns false with token still empty.
                    var sir = JsonConvert.DeserializeObject<SignInResponse>(response.Content.ReadAsStringAsync().Result);
                    token = sir.TokenInfo.Token;
                    // The configured engineSCH is the header's scheme and the token is its
                    // parameter. Every later request on this client carries the header until the
                    // next sign-in replaces the client.
                    oHttpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(engineSCH, token);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(AuthenticationSignin));
            }
            return result;
        }
        /// <summary>
        /// Returns the cached token without checking whether it has expired. When none is cached,
        /// it makes one sign-in attempt if the engine is on. It throws AuthenticationException when
        /// the engine is off or the attempt fails, so callers must be ready for that exception
        /// rather than an empty string.
        /// </summary>
        public string GetAuthToken()
        {
            if (!string.IsNullOrWhiteSpace(token))
                return token;
            if (engineON && AuthenticationSignin())
                return token;
            throw new AuthenticationException("Si sono verificati errori durante la fase di autenticazione verso R1Engine");
        }
        /// <summary>
        /// This GET leaves the body as raw text in contract and does not deserialize it, so callers
        /// such as DecodeTipoCard parse it themselves. contract stays null for any status other
        /// than 200.
        /// </summary>
        public TContractResult Get<TContractResult>(string API, string baseUrl = "") where TContractResult : ContractResult<object>, new()
        {
            TContractResult Result = new();
            Result.contract = null;
            try
            {
                if (!engineON)
                {
                    return Result;
                }
                // An empty baseUrl selects engineURL. For example, API
                // "/api/fidelity/totalepunti/X" is appended to whichever base is chosen.
                string url = (string.IsNullOrEmpty(baseUrl) ? engineURL : baseUrl) + API;
                HttpResponseMessage response = oHttpClient.GetAsync(url).Result;
                // There is exactly one retry. The sign-in result is not checked, so when the
                // sign-in fails the second GET goes out on a new client with no Authorization
                // header, and its status is the one reported.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AuthenticationSignin();
                    response = oHttpClient.GetAsync(url).Result;
                }
                // Only 200 fills contract. Another 2xx status such as 204 still sets httpResult to
                // true below while contract stays null.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Result.contract = response.Content.ReadAsStringAsync().Result;
                }
                // A 400 body is expected to be a JSON list of ValidationResult. If it is not, the
                // exception skips the StatusCode and httpResult assignments and the catch only
                // logs it, so the caller sees the defaults set when the result was created.
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Error("Get -> BadRequest: " + error.ErrorCode.ToString() + " " + error.Message, Database);
                    }
                }
                // These two assignments run only when no exception occurred. Callers branch on
                // httpResult, which is IsSuccessStatusCode and so is true for every 2xx status.
                Result.StatusCode = response.StatusCode;
                Result.httpResult = response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(Get));
            }
            return Result;
        }
        /// <summary>
        /// Same flow as the untyped Get, but a 200 body is deserialized into TContractReturn. Most
        /// endpoint methods that read data use this overload.
        /// </summary>
        public TContractResult Get<TContractResult, TContractReturn>(string API, string baseUrl = "") where TContractResult : ContractResult<TContractReturn>, new()
        {
            TContractResult Result = new();
            Result.contract = default;
            try
            {
                if (!engineON)
                {
                    return Result;
                }
                string url = (string.IsNullOrEmpty(baseUrl) ? engineURL : baseUrl) + API;
                HttpResponseMessage response = oHttpClient.GetAsync(url).Result;
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AuthenticationSignin();
                    response = oHttpClient.GetAsync(url).Result;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Result.contract = JsonConvert.DeserializeObject<TContractReturn>(response.Content.ReadAsStringAsync().Result);
                }
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Error("Get -> BadRequest: " + error.ErrorCode.ToString() + " " + error.Message, Database);
                    }
                }
                Result.StatusCode = response.StatusCode;
                Result.httpResult = response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(Get));
            }
            return Result;

        }
        /// <summary>
        /// Sends the contract as UTF-8 JSON. It logs the URL and the first status, and handles 401,
        /// 200, 400 and 404. Unlike Get, it always uses engineURL as the base.
        /// </summary>
        public TContractResult Post<TContractResult, TContractReturn, TContractPost>(TContractPost contract, string API)

            where TContractResult : ContractResult<TContractReturn>, new()
        {
            TContractResult Result = new();
            Result.contract = default;
            try
            {

                // Call R1Engine
                if (!engineON)
                {
                    return Result;
                }
                // With the engine off the method has already returned an unfilled result, so
                // nothing is logged or sent.
                string url = engineURL + API;
                Logger.Log("url=" + url);
                HttpResponseMessage response = oHttpClient.PostAsync(url,
                    new StringContent(JsonConvert.SerializeObject(contract),
                    System.Text.Encoding.UTF8, "application/json")).Result;
                Logger.Log($"postasync={response.StatusCode}");
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AuthenticationSignin();
                    // The retry serializes the contract again into a new StringContent instead of
                    // reusing the content object from the first request.
                    response = oHttpClient.PostAsync(url,
                        new StringContent(JsonConvert.SerializeObject(contract),
                        System.Text.Encoding.UTF8, "application/json")).Result;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Result.contract = JsonConvert.DeserializeObject<TContractReturn>(response.Content.ReadAsStringAsync().Result);
                }

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Error("Post -> BadRequest: " + error.ErrorCode.ToString() + " " + error.Message, Database);
                    }
                }
                // A 404 body is parsed into ValidationResults as well, but it is written with
                // Logger.Log rather than as an error. RegistraVendita treats a non-success reply
                // from the byidvendita lookups as "no movement recorded yet", so a 404 there is an
                // expected answer.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Log("Post -> NotFound: " + error.ErrorCode.ToString() + " " + error.Message);
                    }
                }
                Result.StatusCode = response.StatusCode;
                Result.httpResult = response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(Post));
            }
            return Result;

        }
        /// <summary>
        /// POST with no body (null content), used by the "smarca" endpoints and AnnullaVoucher,
        /// where the id or code travels in the path. Status handling is the same as in the POST
        /// with a body.
        /// </summary>
        public TContractResult Post<TContractResult, TContractReturn>(string API)

            where TContractResult : ContractResult<TContractReturn>, new()
        {
            TContractResult Result = new();
            Result.contract = default;
            try
            {
                // Call R1Engine
                if (!engineON)
                {
                    return Result;
                }
                string url = engineURL + API;
                HttpResponseMessage response = oHttpClient.PostAsync(url, null).Result;
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AuthenticationSignin();
                    response = oHttpClient.PostAsync(url, null).Result;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Result.contract = JsonConvert.DeserializeObject<TContractReturn>(response.Content.ReadAsStringAsync().Result);
                }

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Error("Post -> BadRequest: " + error.ErrorCode.ToString() + " " + error.Message, Database);
                    }
                }
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Log("Post -> NotFound: " + error.ErrorCode.ToString() + " " + error.Message);
                    }
                }
                Result.StatusCode = response.StatusCode;
                Result.httpResult = response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(Post));
            }
            return Result;

        }
        /// <summary>
        /// PUT with a JSON body. The ContractBase constraints let contract be set to null directly.
        /// Unlike Post, it has no 404 branch, so a 404 leaves ValidationResults empty and only
        /// StatusCode and httpResult tell the caller.
        /// </summary>
        public TContractResult Put<TContractResult, TContractReturn, TContractPut>(TContractPut contract, string API)
            where TContractReturn : ContractBase, new()
            where TContractPut : ContractBase, new()
            where TContractResult : ContractResult<TContractReturn>, new()
        {
            // contract is null before the request. It stays null unless the reply is 200.
            TContractResult Result = new();
            Result.contract = null;
            try
            {
                // Call R1Engine
                if (!engineON)
                {
                    return Result;
                }
                string url = engineURL + API;
                HttpResponseMessage response = oHttpClient.PutAsync(url,
                new StringContent(JsonConvert.SerializeObject(contract),
                System.Text.Encoding.UTF8, "application/json")).Result;
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AuthenticationSignin();
                    response = oHttpClient.PutAsync(url,
                    new StringContent(JsonConvert.SerializeObject(contract),
                    System.Text.Encoding.UTF8, "application/json")).Result;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Result.contract = JsonConvert.DeserializeObject<TContractReturn>(response.Content.ReadAsStringAsync().Result);
                }
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    Result.ValidationResults.AddRange(lErrors);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Error("Put -> BadRequest: " + error.ErrorCode.ToString() + " " + error.Message, Database);
                    }
                }
                Result.StatusCode = response.StatusCode;
                Result.httpResult = response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(Put));
            }
            return Result;

        }
        /// <summary>
        /// Posts a search request and wraps the paged reply. httpResult is true only for exactly
        /// 200, not for every 2xx as in the other helpers, and StatusCode is never set. On 400 the
        /// errors are logged but not copied into the result. Because httpResult is set to false at
        /// the start, any exception leaves the result reporting failure.
        /// </summary>
        public ContractSearchResponseResult<TContractReturn> Filter<TContractReturn, TSearchRequest>(TSearchRequest oSearchRequest, string API) where TSearchRequest : SearchRequestBase
        {
            ContractSearchResponseResult<TContractReturn> Result = new ContractSearchResponseResult<TContractReturn>();
            Result.httpResult = false;
            Result.ContractSearchResponse = null;
            try
            {
                if (!engineON)
                {
                    return Result;
                }
                string url = engineURL + API;
                HttpResponseMessage response = oHttpClient.PostAsync(url, new StringContent(JsonConvert.SerializeObject(oSearchRequest), System.Text.Encoding.UTF8, "application/json")).Result;
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AuthenticationSignin();
                    response = oHttpClient.PostAsync(url, new StringContent(JsonConvert.SerializeObject(oSearchRequest),
                    System.Text.Encoding.UTF8, "application/json")).Result;
                }
                // On 200 the whole body is deserialized as a ContractSearchResponse of the
                // requested type, and callers read its Results list.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Result.ContractSearchResponse = JsonConvert.DeserializeObject<ContractSearchResponse<TContractReturn>>(response.Content.ReadAsStringAsync().Result);
                    Result.httpResult = true;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    Result.httpResult = false;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    Result.httpResult = false;
                    List<ValidationResult> lErrors = JsonConvert.DeserializeObject<List<ValidationResult>>(response.Content.ReadAsStringAsync().Result);
                    foreach (ValidationResult error in lErrors)
                    {
                        Logger.Error("Get -> BadRequest: " + error.ErrorCode.ToString() + " " + error.Message, Database);
                    }
                }
            }

            catch (Exception ex)
            {
                Logger.Error(ex, Database, nameof(Filter));
            }
            return Result;
        }
        // ==== CLIENTE ==== 
        public ContractResult<TClienteContract> Cliente<TClienteContract>(int id) where TClienteContract : ClienteContract, new()
        {
            Logger.Log(nameof(Cliente));
            var contract = Get<ContractResult<TClienteContract>, TClienteContract>("/api/cliente/" + id);
            return contract;
        }
        /// <summary>
        /// Looks up a customer by card number rather than by server id.
        /// MakeClienteContractForAddNewWhs relies on httpResult from this call to decide whether
        /// the customer exists.
        /// </summary>
        public ContractResult<TClienteContract> ClienteByNumCard<TClienteContract>(long numCard) where TClienteContract : ClienteContract, new()
        {
            Logger.Log(nameof(ClienteByNumCard));
            var contract = Get<ContractResult<TClienteContract>, TClienteContract>("/api/cliente/bynumcard/" + numCard);

            return contract;
        }
        /// <summary>
        /// Resolves a customer-type code to the engine's record. MakeClienteContract reads only its
        /// Id.
        /// </summary>
        public ContractResult<TipoClienteContract> TipoClienteByCodice(string Codice)
        {
            Logger.Log(nameof(TipoClienteByCodice));
            var contract = Get<ContractResult<TipoClienteContract>, TipoClienteContract>("/api/cliente/Tipi/bycodice/" + Codice);
            return contract;
        }
        // ==== FIDELITY ==== 
        public ContractResult<TFidelityClienteContract> FidelityByCode<TFidelityClienteContract>(string fidelityCode) where TFidelityClienteContract : FidelityClienteContract, new()
        {
            Logger.Log(nameof(FidelityByCode));
            var contract = Get<ContractResult<TFidelityClienteContract>, TFidelityClienteContract>("/api/fidelity/bycode/" + fidelityCode);
            return contract;
        }
        /// <summary>
        /// Uses the untyped Get, so contract holds the raw response text and the caller must parse
        /// the points total itself.
        /// </summary>
        public ContractResult<object> GetTotalePuntiByCodFidelity(string fidelityCode)
        {
            Logger.Log(nameof(GetTotalePuntiByCodFidelity));
            var contract = Get<ContractResult<object>>("/api/fidelity/totalepunti/" + fidelityCode);
            return contract;
        }

        /// <summary>
        /// Same as the code-based points lookup, keyed by card number, with the raw body text in
        /// contract.
        /// </summary>
        public ContractResult<object> GetTotalePuntiByNumCard(long numcard)
        {
            Logger.Log(nameof(GetTotalePuntiByNumCard));
            var contract = Get<ContractResult<object>>("/api/fidelity/totalepunti/bynumcard/" + numcard);
            return contract;
        }

        /// <summary>
        /// Returns every fidelity cluster in one list, with no paging.
        /// </summary>
        public ContractResult<List<ClusterFidelityContract>> GetListaClusterFidelity()
        {
            Logger.Log(nameof(GetListaClusterFidelity));
            var contract = Get<ContractResult<List<ClusterFidelityContract>>, List<ClusterFidelityContract>>("/api/Fidelity/Clusters/list");
            return contract;
        }
        // ==== CLIENTE ==== 
        public ContractResult<TClienteContract> SaveCliente<TClienteContract>(TClienteContract cliente) where TClienteContract : ClienteContract, new()
        {
            Logger.Log(nameof(SaveCliente));
            var contract = Post<ContractResult<TClienteContract>, TClienteContract, TClienteContract>(cliente, "/api/cliente");
            return contract;
        }
        // ==== FIDELITY ==== 
        public ContractResult<TFidelityClienteContract> SaveFidelity<TFidelityClienteContract>(TFidelityClienteContract fidelity) where TFidelityClienteContract : FidelityClienteContract, new()
        {
            Logger.Log(nameof(SaveFidelity));
            var contract = Post<ContractResult<TFidelityClienteContract>, TFidelityClienteContract, TFidelityClienteContract>(fidelity, "/api/Fidelity");
            return contract;
        }
        /// <summary>
        /// Updates with PUT on the same path that SaveCliente posts to, so the record must be
        /// identified by the data in the body.
        /// </summary>
        public ContractResult<TClienteContract> UpdateCliente<TClienteContract>(TClienteContract cliente) where TClienteContract : ClienteContract, new()
        {
            Logger.Log(nameof(UpdateCliente));
            var contract = Put<ContractResult<TClienteContract>, TClienteContract, TClienteContract>(cliente, "/api/cliente");
            return contract;
        }
        /// <summary>
        /// //api/fidelity/Movimenti/calcolapunti
        /// </summary>
        /// <param name="vendita"></param>
        /// <returns></returns>
        public ContractResult<MovimentoFidelityContract> CalculatePoints(VenditaContract vendita)
        {
            Logger.Log(nameof(CalculatePoints));
            var contract = Post<ContractResult<MovimentoFidelityContract>, MovimentoFidelityContract, VenditaContract>(vendita, "/api/fidelity/Movimenti/calcolapunti");
            return contract;
        }

        /// <summary>
        /// Builds a customer search from a free-text key and returns the first 100 matches with no
        /// sort. The key is trimmed and split on single spaces, so "anna  rossi" with two spaces
        /// gives the words "anna", "" and "rossi", including an empty word. TipoFiltro is a
        /// slash-separated list of field names. When it is blank, a broad search over many fields
        /// is used instead.
        /// </summary>
        public ContractSearchResponseResult<TClienteContract> ClientiFilter<TClienteContract>(string chiavediricerca,bool SoloPadri,string TipoFiltro) where TClienteContract : ClienteContract, new()
        {
            Logger.Log("ClienteFilter");
            SearchRequest oSearchRequest = new SearchRequest();
            FilterContract filtroclienti = new FilterContract();
            oSearchRequest.skip = 0;
            oSearchRequest.take = 100;
            oSearchRequest.sortBy = "";
            oSearchRequest.sortDir = "";
            Predicate oPredicateTmp = null;

            var values = chiavediricerca.Trim().Split(' ');

            if (!TipoFiltro.Trim().Equals(""))
            {
                var values2 = TipoFiltro.Split('/');
                 
                // The check looks at the whole TipoFiltro string, so if any listed field is
                // Nome_Cognome, every field gets one Contain predicate per word. For TipoFiltro
                // "Nome_Cognome/Email" and key "anna rossi" the result is: Nome_Cognome anna And,
                // Nome_Cognome rossi And, Email anna Or, Email rossi And.
                if (TipoFiltro.Contains("Nome_Cognome"))
                {
                    for (int i = 0; i <= values2.Length - 1; i++)
                    {
                        var curval = values2[i];
                        if (!curval.Equals(""))
                        {
                            for (int j = 0; j <= values.Length - 1; j++)
                            {
                                var curval2 = values[j];
                                oPredicateTmp = new Predicate();
                                oPredicateTmp.FilterName = curval;
                                oPredicateTmp.Operator = "Contain";
                                // i counts empty slots too, so with TipoFiltro "/Nome_Cognome" the
                                // only real field is at i = 1 and its first word is joined with
                                // "Or".
                                oPredicateTmp.LogicalOperator = i > 0 && j == 0 ? "Or" : "And";
                                oPredicateTmp.FilterValues.Add(curval2);
                                filtroclienti.Predicates.Add(oPredicateTmp);
                            }
                        }
                    }
                }
                else
                {
                    // Each field gets a single ContainConcat predicate that carries all the words.
                    // The first slot is joined with "And" and the rest with "Or": "CoFi/Email"
                    // gives CodFiscale And and Email Or. If the first slot is empty, as in
                    // "/Email", no predicate is joined with "And".
                    for (int i = 0; i <= values2.Length - 1; i++)
                    {
                        var curval = values2[i];
                        if (!curval.Equals(""))
                        {
                            // These two names are renamed to the contract field names used
                            // elsewhere in this class (CodFiscale and IndirizzoPEC). Other names
                            // are sent exactly as given.
                            if (curval.Equals("CoFi"))
                                curval = "CodFiscale";
                            if (curval.Equals("PECAddr"))
                                curval = "IndirizzoPEC";
                            oPredicateTmp = new Predicate();
                            oPredicateTmp.FilterName = curval;
                            oPredicateTmp.Operator = "ContainConcat";
                            oPredicateTmp.LogicalOperator = i == 0 ? "And" : "Or";
                            oPredicateTmp.FilterValues.AddRange(values);
                            filtroclienti.Predicates.Add(oPredicateTmp);
                        }
                    }
                }
            }
            else
            {
                // With no field list, the key is matched by ContainConcat against a fixed set of
                // name, tax, contact, project, measure, card and document fields. Only the first
                // predicate, Nome, is joined with "And", and every later one with "Or".
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "Nome";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "And";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "Cognome";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);

                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "RagSociale";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "PIva";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "CodFiscale";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "PIvaFattura";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "CoFiFattura";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "CoFiFattura";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "Cellulare";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "Telefono";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "Email";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "PrjCode";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                // Adds Misura1 through Misura8 in order, with i running from 1 to 8 inclusive.
                for (int i = 1; i <= 8; i++)
                {
                    oPredicateTmp = new Predicate();
                    oPredicateTmp.FilterName = "Misura" + i.ToString();
                    oPredicateTmp.Operator = "ContainConcat";
                    oPredicateTmp.LogicalOperator = "Or";
                    oPredicateTmp.FilterValues.AddRange(values);
                    filtroclienti.Predicates.Add(oPredicateTmp);
                }
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "CardID";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "PassPortNum";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "TFDocumentNumber";
                oPredicateTmp.Operator = "ContainConcat";
                oPredicateTmp.LogicalOperator = "Or";
                oPredicateTmp.FilterValues.AddRange(values);
                filtroclienti.Predicates.Add(oPredicateTmp);
            }
            // This predicate is added after whichever branch ran and is joined with "And". It
            // carries no values, so how an Equal with an empty value list is read is decided on
            // the server side.
            if (SoloPadri)
            {
                oPredicateTmp = new Predicate();
                oPredicateTmp.FilterName = "LinkedCardId";
                oPredicateTmp.Operator = "Equal";
                oPredicateTmp.LogicalOperator = "And";
                filtroclienti.Predicates.Add(oPredicateTmp);
            }
            oSearchRequest.filter = filtroclienti;
            var contract = Filter<TClienteContract, SearchRequest>(oSearchRequest, "/api/cliente/filter");
            return contract;
        }
        /// <summary>
        /// Asks only for the first 300 movements, skip 0 with no sort. Older entries beyond that
        /// page are not fetched.
        /// </summary>
        public ContractSearchResponseResult<MovimentoFidelityContract> MovimentiFidelityByCodFidelity(string CodFidelity)
        {
            Logger.Log(nameof(MovimentiFidelityByCodFidelity));
            SearchMovByCodFidelityRequest oSearchRequest = new SearchMovByCodFidelityRequest();
            oSearchRequest.skip = 0;
            oSearchRequest.take = 300;
            oSearchRequest.sortBy = "";
            oSearchRequest.sortDir = "";
            oSearchRequest.codicefidelity = CodFidelity;
            var contract = Filter<MovimentoFidelityContract, SearchMovByCodFidelityRequest>(oSearchRequest, "/api/Fidelity/Movimenti/bycodfidelity");
            return contract;
        }
        /// <summary>
        /// api/Premio/Movimenti/byidvendita
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ContractResult<MovimentoPremioContract> MovimentoPremioByIdVendita(SearchMovByIdVenditaRequest request)
        {
            Logger.Log(nameof(MovimentoPremioByIdVendita));
            var result = Post<ContractResult<MovimentoPremioContract>, MovimentoPremioContract, SearchMovByIdVenditaRequest>(request, "/api/Premio/Movimenti/byidvendita");
            return result;
        }
        /// <summary>
        /// api/Fidelity/Movimenti/byidvendita
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ContractResult<MovimentoFidelityContract> MovimentoFidelityByIdVendita(SearchMovByIdVenditaRequest request)
        {
            Logger.Log(nameof(MovimentoFidelityByIdVendita));
            var result = Post<ContractResult<MovimentoFidelityContract>, MovimentoFidelityContract, SearchMovByIdVenditaRequest>(request, "/api/Fidelity/Movimenti/byidvendita");
            return result;
        }
        /// <summary>
        /// api/Fidelity/Movimenti/bynumcard
        /// </summary>
        /// <param name="NumCard"></param>
        /// <returns></returns>
        public ContractSearchResponseResult<MovimentoFidelityContract> MovimentiFidelityByNumCard(long NumCard)
        {
            Logger.Log(nameof(MovimentiFidelityByNumCard));
            SearchMovByNumCardRequest oSearchRequest = new SearchMovByNumCardRequest();
            oSearchRequest.skip = 0;
            oSearchRequest.take = 300;
            oSearchRequest.sortBy = "";
            oSearchRequest.sortDir = "";
            oSearchRequest.numcard = NumCard;
            var contract = Filter<MovimentoFidelityContract, SearchMovByNumCardRequest>(oSearchRequest, "/api/Fidelity/Movimenti/bynumcard");
            return contract;
        }

        /// <summary>
        /// api/Premio/Movimenti/bycodfidelity
        /// </summary>
        /// <param name="CodFidelity"></param>
        /// <returns></returns>
        public ContractSearchResponseResult<MovimentoPremioContract> MovimentiPremiByCodFidelity(string CodFidelity)
        {
            Logger.Log(nameof(MovimentiPremiByCodFidelity));
            SearchMovByCodFidelityRequest oSearchRequest = new SearchMovByCodFidelityRequest();
            oSearchRequest.skip = 0;
            oSearchRequest.take = 200;
            oSearchRequest.sortBy = "";
            oSearchRequest.sortDir = "";
            oSearchRequest.codicefidelity = CodFidelity;
            var contract = Filter<MovimentoPremioContract, SearchMovByCodFidelityRequest>(oSearchRequest, "/api/Premio/Movimenti/bycodfidelity");
            return contract;
        }

        /// <summary>
        /// api/Premio/Movimenti/bynumcard
        /// </summary>
        /// <param name="NumCard"></param>
        /// <returns></returns>
        public ContractSearchResponseResult<MovimentoPremioContract> MovimentiPremiByNumCard(long NumCard)
        {
            Logger.Log(nameof(MovimentiPremiByNumCard));

            SearchMovByNumCardRequest oSearchRequest = new SearchMovByNumCardRequest();
            oSearchRequest.skip = 0;
            oSearchRequest.take = 300;
            oSearchRequest.sortBy = "";
            oSearchRequest.sortDir = "";
            oSearchRequest.numcard = NumCard;
            var contract = Filter<MovimentoPremioContract, SearchMovByNumCardRequest>(oSearchRequest, "/api/Premio/Movimenti/bynumcard");
            return contract;
        }
        /// <summary>
        /// /api/Premio/Movimenti/ritiro
        /// </summary>
        /// <param name="ritiro"></param>
        /// <returns></returns>
        public ContractResult<List<MovimentoPremioContract>> ConsegnaPremio(GestionePremioContract ritiro)
        {
            Logger.Log(nameof(ConsegnaPremio));
            var result = Post<ContractResult<List<MovimentoPremioContract>>, List<MovimentoPremioContract>, GestionePremioContract>(ritiro, "/api/Premio/Movimenti/ritiro");
            return result;
        }
        // ==== ARTICOLI ==== 
        public ContractSearchResponseResult<ArticoloContract> ArticoliByCode(List<string> ItemCodes)
        {
            Logger.Log(nameof(ArticoliByCode));
            SearchRequest oSearchRequest = new SearchRequest();
            FilterContract filtroarticoli = new FilterContract();
            oSearchRequest.skip = 0;
            oSearchRequest.take = ItemCodes.Count;
            oSearchRequest.sortBy = "";
            oSearchRequest.sortDir = "";
            Predicate oPredicateTmp = new Predicate();
            oPredicateTmp.FilterName = "Codice";
            oPredicateTmp.Operator = "In";
            oPredicateTmp.LogicalOperator = "And";
            oPredicateTmp.FilterValues.AddRange(ItemCodes);
            filtroarticoli.Predicates.Add(oPredicateTmp);
            oSearchRequest.filter = filtroarticoli;
            var contract = Filter<ArticoloContract, SearchRequest>(oSearchRequest, "/api/Articoli/filter");
            return contract;
        }
        // ==== NEGOZI ==== 
        public ContractResult<TelnoVex.R1Engine.DSP.Contracts.Base.NegozioContract> GetNegozio(string codiceNegozio)
        {
            Logger.Log(nameof(GetNegozio));
            var contract = Get<ContractResult<TelnoVex.R1Engine.DSP.Contracts.Base.NegozioContract>, TelnoVex.R1Engine.DSP.Contracts.Base.NegozioContract>("/api/negozi/" + codiceNegozio);
            return contract;
        }
        /// <summary>
        /// Converts an engine customer into a local Card. Nullable booleans become "Y"/"N", with
        /// null counted as false. The card is marked IsServer with ToSync "N", and OnServer holds
        /// the engine Id. It calls DecodeTipoCard, which makes one extra GET, when a customer type
        /// is set.
        /// </summary>
        public Card MakeCard(ClienteContract contract)
        {
            Card card = new Card();
            card.IsServer = true;
            card.NumCard = contract.NumCard;
            card.Nome = contract.Nome;
            card.Cognome = contract.Cognome;
            card.CoFi = contract.CodFiscale;
            // With active fidelity, CardID is taken from the fidelity flagged Predefinita. If none
            // is flagged, FirstOrDefault gives null and CardID is null. Otherwise the contract's
            // own CardID is used, or "". FidelityAttiva is set only in the active case and
            // otherwise keeps Card's default.
            if (contract.FidelityAttiva == true && contract.Fidelities.Count > 0)
            {
                card.FidelityAttiva = "Y";
                card.CardID = contract.Fidelities.FirstOrDefault(w => w.Predefinita ?? false)?.CodFidelity;
            }
            else
            {
                card.CardID = contract.CardID ?? "";
            }
            card.Cellulare = contract.Cellulare;
            card.DataAttivazione = contract.DataAttivazione;
            card.DataAggiornamento = contract.DataUpd;
            card.DataInserimento = contract.DataIns;
            card.DataRegistrazione = contract.DataRegistrazione;
            card.DataScadenza = contract.DataScadenza;
            card.Email = contract.Email;
            card.EsenzioneIVA = contract.EsenzioneIVA;
            card.Fax = contract.Fax;
            // ?? binds tighter than ?:, so this is (IsPhygital ?? false) ? "Y" : "N", and a null
            // flag gives "N". The privacy flags below follow the same pattern.
            card.IsPhygital = contract.IsPhygital ?? false ? "Y" : "N" ;
            card.Misura1 = contract.Misura1;
            card.Misura2 = contract.Misura2;
            card.Misura3 = contract.Misura3;
            card.Misura4 = contract.Misura4;
            card.Misura5 = contract.Misura5;
            card.Misura6 = contract.Misura6;
            card.Misura7 = contract.Misura7;
            card.Misura8 = contract.Misura8;
            card.Nationality = contract.Nationality;
            card.NFigli = contract.NFigli;
            card.Note = contract.Note;
            card.NucleoFam = contract.NucleoFam;
            card.OnServer = contract.Id;
            card.PassPortNum = contract.PassPortNum;
            card.PassPortScad = contract.PassPortScad;
            card.PECAddr = contract.IndirizzoPEC;
            card.IPACodePA = contract.CodDestinatario;
            card.DataNascita = contract.DataNascita;
            // Without a customer type id, TipoCard keeps Card's default and no request is made.
            if (contract.TipoClienteId.HasValue)
                card.TipoCard=DecodeTipoCard(contract.TipoClienteId.Value);
            card.TFDocumentCountry = contract.TFDocumentCountry;
            card.TFDocumentExpiryDate = contract.TFDocumentExpiryDate;
            card.TFDocumentNumber = contract.TFDocumentNumber;
            card.TFDocumentType = contract.TFDocumentType;
            // This is the reverse of the letter mapping in MakeClienteContract: Fisica "Y",
            // Giuridica "N", EntePubblico "G". A null or any other value leaves PersonaFisica
            // unset.
            if (contract.PersonaFisica.HasValue)
            {
                switch (contract.PersonaFisica.Value)
                {
                    case TipoPersonaEnum.Fisica:
                        card.PersonaFisica = "Y";
                        break;
                    case TipoPersonaEnum.Giuridica:
                        card.PersonaFisica = "N";
                        break;
                    case TipoPersonaEnum.EntePubblico:
                        card.PersonaFisica = "G";
                        break;
                }
            }
            card.PIva = contract.PIva;
            card.Privacy0 = contract.Privacy0 ?? false ? "Y" : "N";
            card.Privacy1 = contract.Privacy1 ?? false ? "Y" : "N";
            card.Privacy2 = contract.Privacy2 ?? false ? "Y" : "N";
            card.Privacy3 = contract.Privacy3 ?? false ? "Y" : "N";
            card.Privacy4 = contract.Privacy4 ?? false ? "Y" : "N";
            card.Privacy5 = contract.Privacy5 ?? false ? "Y" : "N";
            card.Privacy6 = contract.Privacy6 ?? false ? "Y" : "N";
            card.Privacy7 = contract.Privacy7 ?? false ? "Y" : "N";
            card.Privacy8 = contract.Privacy8 ?? false ? "Y" : "N";
            card.ProfAltro = contract.ProfAltro;
            card.Professione = contract.Professione;
            card.RagSociale = contract.RagSociale;
            card.Reparto = contract.Reparto;
            card.ScadDocumento = contract.ScadDocumento;
            // These are explicit conversions from the contract's double values to decimal, and
            // such a conversion throws OverflowException for NaN, infinity or values outside
            // decimal's range.
            card.Sconto1Tot = (decimal)contract.Sconto1Tot;
            card.ScontoRaggiunto = (decimal)contract.ScontoRaggiunto;
            card.SecNome = contract.SecondoNome;
            // The enum value is a character code, so casting it to char restores the letter.
            // MakeClienteContract stores "F" as code 70, and this line turns 70 back into "F". A
            // null gives "".
            card.Sesso = (contract.Sesso.HasValue) ? ((char)contract.Sesso.Value).ToString() : "";
            card.ToSync = "N";
            card.WhsCode = contract.CodiceNegozio;
            // For each of the four address types, only the first address of that type is copied. A
            // type the contract lacks leaves those card fields unset.
            if (contract.Indirizzi != null)
            {
                var indirizzo = contract.Indirizzi.FirstOrDefault(f => f.Tipo == TipoIndirizzoEnum.Domicilio );
                if (indirizzo != null)
                {
                    card.Via = indirizzo.Via;
                    card.NumCivico = indirizzo.NumCivico;
                    card.Cap = indirizzo.Cap;
                    card.Localita = indirizzo.Localita;
                    card.CodeProvincia = indirizzo.CodiceProvincia;
                    card.CodeNazione = indirizzo.CodiceNazione;
                }
                var indirizzoFisc = contract.Indirizzi.FirstOrDefault(f => f.Tipo == TipoIndirizzoEnum.Fiscale);
                if (indirizzoFisc != null)
                {
                    card.ViaFiscale = indirizzoFisc.Via;
                    card.NumCivicoFisc = indirizzoFisc.NumCivico;
                    card.CapFiscale = indirizzoFisc.Cap;
                    card.LocalitaFisc = indirizzoFisc.Localita;
                    card.CodeProvinciaFisc = indirizzoFisc.CodiceProvincia;
                    card.CodeNazioneFisc = indirizzoFisc.CodiceNazione;
                }
                var indirizzoAmm = contract.Indirizzi.FirstOrDefault(f => f.Tipo == TipoIndirizzoEnum.Amministrativo);
                if (indirizzoAmm != null)
                {
                    card.ViaAmminist = indirizzoAmm.Via;
                    card.NumCivicoAmminist = indirizzoAmm.NumCivico;
                    card.CapAmminist = indirizzoAmm.Cap;
                    card.LocalitaAmminist = indirizzoAmm.Localita;
                    card.CodeProvinciaAmminist = indirizzoAmm.CodiceProvincia;
                    card.CodeNazioneAmminist = indirizzoAmm.CodiceNazione;
                }
                var indirizzoConsegna = contract.Indirizzi.FirstOrDefault(f => f.Tipo == TipoIndirizzoEnum.Consegna);
                if (indirizzoConsegna != null)
                {
                    card.ViaConsegna = indirizzoConsegna.Via;
                    card.NumCivicoConsegna = indirizzoConsegna.NumCivico;
                    card.CapConsegna = indirizzoConsegna.Cap;
                    card.LocalitaConsegna = indirizzoConsegna.Localita;
                    card.CodeProvinciaConsegna = indirizzoConsegna.CodiceProvincia;
                    card.CodeNazioneConsegna = indirizzoConsegna.CodiceNazione;
                }
            }
            // Each engine fidelity becomes one CardFidelity under the card's number. The
            // disattivazione date and store map to the local DataBlocco and NegozioBlocco, the
            // same pairing MakeClienteContract reads back. Canale is restored from its character
            // code in the same way as Sesso.
            if (contract.Fidelities != null)
            {
                foreach (var fidelityCluster in contract.Fidelities)
                {
                    CardFidelity cardF = new CardFidelity();
                    cardF.Attivo = fidelityCluster.Attivo ?? false ? "Y" : "N";
                    cardF.Canale = fidelityCluster.Canale.HasValue ? ((char)fidelityCluster.Canale.Value).ToString() : "";
                    cardF.CodFidelity = fidelityCluster.CodFidelity;
                    cardF.DataAggiornamento = fidelityCluster.DataAggiornamento;
                    cardF.DataAssociazioneCliente = fidelityCluster.DataAssociazioneCliente;
                    cardF.DataBlocco = fidelityCluster.DataDisattivazione;
                    cardF.DataInserimento = fidelityCluster.DataInserimento;
                    cardF.ID_Cluster = fidelityCluster.ClusterId;
                    cardF.NegozioBlocco = fidelityCluster.CodiceNegozioDisattivazione;
                    cardF.NumCard = contract.NumCard;
                    cardF.OnServer = fidelityCluster.Id;
                    cardF.Predefinita = (fidelityCluster.Predefinita ?? false) ? "Y" : "N";
                    card.Fidelities.Add(cardF);
                }
            }
            return card;
        }
        /// <summary>
        /// Fetches the customer type as raw JSON text and reads its Codice property through
        /// dynamic. Any failure returns "", including a non-200 reply where contract is null and
        /// deserialization throws, or a body without Codice.
        /// </summary>
        private string DecodeTipoCard(int tipoClienteId)
        {
            Logger.Log(nameof(DecodeTipoCard));
            string codice = string.Empty;
            try
            {
                dynamic oTipoCliente = Get<ContractResult<object>>($"/api/cliente/tipi/{tipoClienteId}");
                
                if (oTipoCliente != null)
                {
                    dynamic tipo = JsonConvert.DeserializeObject(oTipoCliente.contract);
                    if (tipo != null)
                        codice = tipo.Codice.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                codice = string.Empty;
            }
            return codice;
        }
        /// <summary>
        /// Builds the engine customer from a local card row and, when present, the
        /// SYS_CLIENTI_FIDELITY table of the same DataSet. R1Engine reports whether the engine was
        /// on. When it is off and HasMicroservice reports no CRM, an empty contract is returned.
        /// When it is off but CRM is reported, mapping continues while the remote lookups return no
        /// contract, so the local row values are used.
        /// </summary>
        public ClienteContract MakeClienteContract(DataSet cardobj, DataRow dr, bool insert, out bool R1Engine)
        {
            R1Engine = engineON;

            if (!engineON)
                if (!HasMicroservice(MicroserviceEnum.CRM))
                    return new ClienteContract();
            ClienteContract oCard = new ClienteContract();
            // A positive onServer becomes the Id, and DBNull or a value of 0 or less gives 0. The
            // unboxing cast requires the column to hold an int, and any other type throws
            // InvalidCastException.
            oCard.Id = ((dr["onServer"] != DBNull.Value) && ((int)dr["onServer"] > 0)) ? (int)dr["onServer"] : 0;
            ClienteContract cliente = null;
            // For an update, the current server record is fetched so that its channel and its
            // address ids can be reused below. If the lookup fails, cliente stays null and the
            // insert-style defaults are used.
            if (!insert)
            {
                var cr = Cliente<ClienteContract>(oCard.Id);
                if (cr.httpResult)
                {
                    cliente = cr.contract;
                }
            }
            if (dr["DataInserimento"] != DBNull.Value)
            {
                oCard.DataIns = (DateTime)dr["DataInserimento"];
            }
            if (dr["DataAggiornamento"] != DBNull.Value)
            {
                oCard.DataUpd = (DateTime)dr["DataAggiornamento"];
            }
            // numcard must be a non-null long, because unboxing DBNull or another type throws and
            // nothing here catches it.
            oCard.NumCard = (long)dr["numcard"];
            oCard.CodiceNegozio = (dr["whscode"] != DBNull.Value) ? (string)dr["whscode"] : "";
            if (dr["tipoCard"] != DBNull.Value)
            {
                // Turns the local type code into the engine id with one extra GET. A failed lookup
                // gives null, because ?. returns null when contract is null.
                oCard.TipoClienteId = TipoClienteByCodice(dr["tipoCard"].ToString()).contract?.Id;
            }
            else
            {
                oCard.TipoClienteId = null;
            }
            // Turns the stored title text into an enum member name: "Sig.ra" becomes "Sig_ra", and
            // then every other dot is removed. Enum.Parse is case-sensitive and throws for a name
            // that is not a member, and that exception reaches the caller.
            oCard.Titolo = ((dr["titolo"] != DBNull.Value) && (dr["titolo"].ToString() != "")) ? (TitoloEnum)Enum.Parse(typeof(TitoloEnum), dr["titolo"].ToString().Replace("Sig.ra","Sig_ra").Replace(".","")) : null;
            oCard.Nome = (dr["nome"] != DBNull.Value) ? (string)dr["nome"] : "";
            oCard.SecondoNome = (dr["secnome"] != DBNull.Value) ? (string)dr["secnome"] : "";
            oCard.Cognome = (dr["cognome"] != DBNull.Value) ? (string)dr["cognome"] : "";
            oCard.Cellulare = (dr["cellulare"] != DBNull.Value) ? (string)dr["cellulare"] : "";
            oCard.Telefono = (dr["telefono"] != DBNull.Value) ? (string)dr["telefono"] : "";
            oCard.Fax = (dr["fax"] != DBNull.Value) ? (string)dr["fax"] : "";
            oCard.Email = (dr["email"] != DBNull.Value) ? (string)dr["email"] : "";
            if (dr["datanascita"] != DBNull.Value)
            {
                oCard.DataNascita = (DateTime)dr["datanascita"];
            }
            if (dr["dataregistrazione"] != DBNull.Value)
            {
                oCard.DataRegistrazione = (DateTime)dr["dataregistrazione"];
            }
            if (dr["datascadenza"] != DBNull.Value)
            {
                oCard.DataScadenza = (DateTime)dr["datascadenza"];
            }

            if (dr["DataAttivazione"] != DBNull.Value)
            {
                oCard.DataAttivazione = (DateTime)dr["DataAttivazione"];
            }
            oCard.LinkedCardId = null;
            // The value must be exactly one character, or char.Parse throws. Its code becomes the
            // enum value, so "F" becomes 70.
            oCard.Sesso = ((dr["sesso"] != DBNull.Value) && (dr["sesso"].ToString() != "")) ? (SessoEnum)Enum.ToObject(typeof(SessoEnum), (UInt16)char.Parse((string)dr["sesso"])) : null;
            oCard.Nationality = (dr["nationality"] != DBNull.Value) ? (string)dr["nationality"] : "";
            oCard.StatoCivile = ((dr["statocivile"] != DBNull.Value) && (dr["statocivile"].ToString() != "")) ? (StatoCivileEnum?)ConvertiStatoCivile((string)dr["statocivile"]) : null;

            oCard.Professione = (dr["professione"] != DBNull.Value) ? (string)dr["professione"] : "";
            oCard.ProfAltro = (dr["profaltro"] != DBNull.Value) ? (string)dr["profaltro"] : "";
            oCard.NFigli = (dr["nfigli"] != DBNull.Value) ? (int)dr["nfigli"] : 0;
            oCard.NucleoFam = (dr["nucleofam"] != DBNull.Value) ? (int)dr["nucleofam"] : 0;
            oCard.Reparto = (dr["reparto"] != DBNull.Value) ? (string)dr["reparto"] : "";
            // The column must hold a decimal, or DBNull which gives 0. The decimal is then widened
            // to double for the contract.
            oCard.Sconto1Tot = (double)((dr["sconto1tot"] != DBNull.Value) ? (decimal)dr["sconto1tot"] : 0);

            // Only an exact "Y" counts as true, so "y", "N" and DBNull all give false. The same
            // rule applies to the other Y/N columns below.
            oCard.Privacy0 = (dr["privacy0"] != DBNull.Value) && ((string)dr["privacy0"]).Equals("Y");
            oCard.Privacy1 = (dr["privacy1"] != DBNull.Value) && ((string)dr["privacy1"]).Equals("Y");
            oCard.Privacy2 = (dr["privacy2"] != DBNull.Value) && ((string)dr["privacy2"]).Equals("Y");
            oCard.Privacy3 = (dr["privacy3"] != DBNull.Value) && ((string)dr["privacy3"]).Equals("Y");
            oCard.Privacy4 = (dr["privacy4"] != DBNull.Value) && ((string)dr["privacy4"]).Equals("Y");
            oCard.Privacy5 = (dr["privacy5"] != DBNull.Value) && ((string)dr["privacy5"]).Equals("Y");
            oCard.Privacy6 = (dr["privacy6"] != DBNull.Value) && ((string)dr["privacy6"]).Equals("Y");
            oCard.Privacy7 = (dr["privacy7"] != DBNull.Value) && ((string)dr["privacy7"]).Equals("Y");
            oCard.Privacy8 = (dr["privacy8"] != DBNull.Value) && ((string)dr["privacy8"]).Equals("Y");

            oCard.Misura1 = (dr["misura1"] != DBNull.Value) ? (string)dr["misura1"] : "";
            oCard.Misura2 = (dr["misura2"] != DBNull.Value) ? (string)dr["misura2"] : "";
            oCard.Misura3 = (dr["misura3"] != DBNull.Value) ? (string)dr["misura3"] : "";
            oCard.Misura4 = (dr["misura4"] != DBNull.Value) ? (string)dr["misura4"] : "";
            oCard.Misura5 = (dr["misura5"] != DBNull.Value) ? (string)dr["misura5"] : "";
            oCard.Misura6 = (dr["misura6"] != DBNull.Value) ? (string)dr["misura6"] : "";
            oCard.Misura7 = (dr["misura7"] != DBNull.Value) ? (string)dr["misura7"] : "";
            oCard.Misura8 = (dr["misura8"] != DBNull.Value) ? (string)dr["misura8"] : "";

            oCard.CodFiscale = (dr["cofi"] != DBNull.Value) ? (string)dr["cofi"] : "";
            oCard.PIva = (dr["piva"] != DBNull.Value) ? (string)dr["piva"] : "";

            oCard.PassPortNum = (dr["passportnum"] != DBNull.Value) ? (string)dr["passportnum"] : "";
            if (dr["passportscad"] != DBNull.Value)
            {
                oCard.PassPortScad = (DateTime)dr["passportscad"];
            }
            // Any letter other than Y, N or G leaves PersonaFisica unset.
            if (dr["personafisica"] != DBNull.Value)
            {
                if (dr["personafisica"].ToString().Equals("Y"))
                {
                    oCard.PersonaFisica = TipoPersonaEnum.Fisica;
                }
                else if (dr["personafisica"].ToString().Equals("N"))
                {
                    oCard.PersonaFisica = TipoPersonaEnum.Giuridica;
                }
                else if (dr["personafisica"].ToString().Equals("G"))
                {
                    oCard.PersonaFisica = TipoPersonaEnum.EntePubblico;
                }
            }
            oCard.RagSociale = (dr["ragsociale"] != DBNull.Value) ? (string)dr["ragsociale"] : "";
            oCard.EsenzioneIVA = (dr["esenzioneiva"] != DBNull.Value) ? (string)dr["esenzioneiva"] : "";
            oCard.DocumentoNum = (dr["documentonum"] != DBNull.Value) ? (string)dr["documentonum"] : "";
            oCard.TipoDocumento = (dr["tipodocumento"] != DBNull.Value) ? (string)dr["tipodocumento"] : "";
            oCard.TipoDocumentoOther = (dr["tipodocumentoother"] != DBNull.Value) ? (string)dr["tipodocumentoother"] : "";
            if (dr["scaddocumento"] != DBNull.Value)
            {
                oCard.ScadDocumento = (DateTime)dr["scaddocumento"];
            }
            // CardID is the only column checked for existence first. For every other column the
            // row must contain it, because the DataRow indexer throws ArgumentException for a
            // missing column name.
            oCard.CardID = (dr.Table.Columns.Contains("CardID") && dr["CardID"] != DBNull.Value) ? (string)dr["CardID"] : "";
            oCard.Note = (dr["Note"] != DBNull.Value) ? (string)dr["Note"] : "";
            oCard.ScontoRaggiunto = (double)((dr["ScontoRaggiunto"] != DBNull.Value) ? (decimal)dr["ScontoRaggiunto"] : 0);
            oCard.FidelityAttiva = (dr["FidelityAttiva"] != DBNull.Value) && ((string)dr["FidelityAttiva"]).Equals("Y");
            oCard.TFDocumentCountry = (dr["TFDocumentCountry"] != DBNull.Value) ? (string)dr["TFDocumentCountry"] : "";
            oCard.TFDocumentNumber = (dr["TFDocumentNumber"] != DBNull.Value) ? (string)dr["TFDocumentNumber"] : "";
            oCard.TFDocumentType = (dr["TFDocumentType"] != DBNull.Value) ? (string)dr["TFDocumentType"] : "";
            if (dr["TFDocumentExpiryDate"] != DBNull.Value)
            {
                oCard.TFDocumentExpiryDate = (DateTime)dr["TFDocumentExpiryDate"];
            }
            oCard.IndirizzoPEC = (dr["PECAddr"] != DBNull.Value) ? (string)dr["PECAddr"] : "";
            oCard.CodDestinatario = (dr["IPACodePA"] != DBNull.Value) ? (string)dr["IPACodePA"] : "";
            // Built from the already defaulted names, so a row with neither name gives a single
            // space.
            oCard.Nome_Cognome = oCard.Nome + ' ' + oCard.Cognome;
            oCard.IsPhygital = (dr["IsPhygital"] != DBNull.Value) && ((string)dr["IsPhygital"]).Equals("Y");

            // All four address types are always added, even when every field is blank. On an
            // update with a fetched record, each address reuses that record's id for the same
            // type, or 0. Otherwise, on an insert or after a failed lookup, the address Id is set
            // to the customer's Id and ClienteId to 0.
            IndirizzoClienteContract indirizzo = new();
            if (!insert && cliente != null)
            {
                // The channel is kept from the server record on updates. New customers, and
                // updates whose lookup failed, are marked as Negozio.
                oCard.Canale = cliente.Canale;
                var ind = cliente.Indirizzi.Where(p => p.Tipo == TipoIndirizzoEnum.Domicilio).FirstOrDefault();
                if (ind != null)
                {
                    indirizzo.Id = ind.Id;
                }
                else
                {
                    indirizzo.Id = 0;
                }
                indirizzo.ClienteId = cliente.Id;
            }
            else
            {
                oCard.Canale = CanaleEnum.Negozio;
                indirizzo.Id = oCard.Id;
                indirizzo.ClienteId = 0;
            }
            indirizzo.Tipo = TipoIndirizzoEnum.Domicilio;
            indirizzo.Via = (dr["via"] != DBNull.Value) ? (string)dr["via"] : "";
            indirizzo.NumCivico = (dr["NumCivico"] != DBNull.Value) ? (string)dr["NumCivico"] : "";
            indirizzo.Cap = (dr["cap"] != DBNull.Value) ? (string)dr["cap"] : "";
            indirizzo.Localita = (dr["localita"] != DBNull.Value) ? (string)dr["localita"] : "";
            indirizzo.CodiceProvincia = (dr["codeprovincia"] != DBNull.Value) ? (string)dr["codeprovincia"] : "";
            indirizzo.CodiceNazione = (dr["codenazione"] != DBNull.Value) ? (string)dr["codenazione"] : "";
            oCard.Indirizzi.Add(indirizzo);

            indirizzo = new IndirizzoClienteContract();
            if (!insert && cliente != null)
            {
               
                var ind = cliente.Indirizzi.Where(p => p.Tipo == TipoIndirizzoEnum.Fiscale).FirstOrDefault();
                if (ind != null)
                {
                    indirizzo.Id = ind.Id;
                }
                else
                {
                    indirizzo.Id = 0;
                }
                indirizzo.ClienteId = cliente.Id;
            }
            else
            {
                indirizzo.Id = oCard.Id;
                indirizzo.ClienteId = 0;
            }
            indirizzo.Tipo = TipoIndirizzoEnum.Fiscale;
            indirizzo.Via = (dr["viafiscale"] != DBNull.Value) ? (string)dr["viafiscale"] : "";
            indirizzo.NumCivico = (dr["NumCivicoFisc"] != DBNull.Value) ? (string)dr["NumCivicoFisc"] : "";
            indirizzo.Cap = (dr["capfiscale"] != DBNull.Value) ? (string)dr["capfiscale"] : "";
            indirizzo.Localita = (dr["localitaFisc"] != DBNull.Value) ? (string)dr["localitaFisc"] : "";
            indirizzo.CodiceProvincia = (dr["codeprovinciafisc"] != DBNull.Value) ? (string)dr["codeprovinciafisc"] : "";
            indirizzo.CodiceNazione = (dr["codenazionefisc"] != DBNull.Value) ? (string)dr["codenazionefisc"] : "";
            oCard.Indirizzi.Add(indirizzo);

            indirizzo = new IndirizzoClienteContract();
            if (!insert && cliente != null)
            {               
                var ind = cliente.Indirizzi.Where(p => p.Tipo == TipoIndirizzoEnum.Amministrativo).FirstOrDefault();
                if (ind != null)
                {
                    indirizzo.Id = ind.Id;
                }
                else
                {
                    indirizzo.Id = 0;
                }
                indirizzo.ClienteId = cliente.Id;
            }
            else
            {
                indirizzo.Id = oCard.Id;
                indirizzo.ClienteId = 0;
            }
            indirizzo.Tipo = TipoIndirizzoEnum.Amministrativo;
            indirizzo.Via = (dr["viaamminist"] != DBNull.Value) ? (string)dr["viaamminist"] : "";
            indirizzo.NumCivico = (dr["NumCivicoAmminist"] != DBNull.Value) ? (string)dr["NumCivicoAmminist"] : "";
            indirizzo.Cap = (dr["capAmminist"] != DBNull.Value) ? (string)dr["capAmminist"] : "";
            indirizzo.Localita = (dr["localitaAmminist"] != DBNull.Value) ? (string)dr["localitaAmminist"] : "";
            indirizzo.CodiceProvincia = (dr["codeprovinciaAmminist"] != DBNull.Value) ? (string)dr["codeprovinciaAmminist"] : "";
            indirizzo.CodiceNazione = (dr["codenazioneAmminist"] != DBNull.Value) ? (string)dr["codenazioneAmminist"] : "";
            oCard.Indirizzi.Add(indirizzo);

            indirizzo = new IndirizzoClienteContract();
            if (!insert && cliente != null)
            {
                
                var ind = cliente.Indirizzi.Where(p => p.Tipo == TipoIndirizzoEnum.Consegna).FirstOrDefault();
                if (ind != null)
                {
                    indirizzo.Id = ind.Id;
                }
                else
                {
                    indirizzo.Id = 0;
                }
                indirizzo.ClienteId = cliente.Id;
            }
            else
            {
                indirizzo.Id = oCard.Id;
                indirizzo.ClienteId = 0;
            }
            indirizzo.Tipo = TipoIndirizzoEnum.Consegna;
            indirizzo.Via = (dr["viaConsegna"] != DBNull.Value) ? (string)dr["viaConsegna"] : "";
            indirizzo.NumCivico = (dr["NumCivicoConsegna"] != DBNull.Value) ? (string)dr["NumCivicoConsegna"] : "";
            indirizzo.Cap = (dr["capConsegna"] != DBNull.Value) ? (string)dr["capConsegna"] : "";
            indirizzo.Localita = (dr["localitaConsegna"] != DBNull.Value) ? (string)dr["localitaConsegna"] : "";
            indirizzo.CodiceProvincia = (dr["codeprovinciaConsegna"] != DBNull.Value) ? (string)dr["codeprovinciaConsegna"] : "";
            indirizzo.CodiceNazione = (dr["codenazioneConsegna"] != DBNull.Value) ? (string)dr["codenazioneConsegna"] : "";
            oCard.Indirizzi.Add(indirizzo);
            // Only a new customer gets the current store added as its Negozi entry. Adding a store
            // to an existing customer is handled by MakeClienteContractForAddNewWhs.
            if (insert)
            {
                NegozioClienteContract negozi = new NegozioClienteContract();
                negozi.CodiceNegozio = oCard.CodiceNegozio;
                oCard.Negozi.Add(negozi);
            }
            // Fidelities come only from this table. If the DataSet lacks it, none are added, even
            // when CardID is set.
            if (cardobj.Tables.Contains("SYS_CLIENTI_FIDELITY"))
            {
                FidelityClienteContract fidelityCluster;
                var tbl = cardobj.Tables["SYS_CLIENTI_FIDELITY"];
                if (tbl.Rows.Count > 0)
                {
                    DataRow drFidelity = null;
                    for (int i = 0; i <= tbl.Rows.Count - 1; i++)
                    {
                        drFidelity = tbl.Rows[i];
                        fidelityCluster = new FidelityClienteContract();
                        fidelityCluster.CodFidelity = (drFidelity["CodFidelity"] != DBNull.Value) ? (string)drFidelity["CodFidelity"] : "";
                        // One GET is made per fidelity row. When the server knows the code, its
                        // Id, Attivo, ClusterId, Predefinita and insertion date win, while the
                        // channel, block store and dates still come from the row.
                        var cr = FidelityByCode<FidelityClienteContract>(fidelityCluster.CodFidelity);
                        FidelityClienteContract? fidelity = null;
                        if (cr.httpResult)
                        {
                            fidelity = cr.contract;
                        }
                        if (fidelity != null)
                        {
                            fidelityCluster.Id = fidelity.Id;
                            fidelityCluster.ClienteId = oCard.Id;
                            fidelityCluster.Attivo = fidelity.Attivo;
                            fidelityCluster.ClusterId = fidelity.ClusterId;
                            fidelityCluster.Canale = (drFidelity["Canale"] != DBNull.Value) && (drFidelity["Canale"].ToString() != "") ? (CanaleEnum)Enum.ToObject(typeof(CanaleEnum), (UInt16)char.Parse((string)drFidelity["Canale"])) : null;
                            fidelityCluster.CodiceNegozioDisattivazione = (drFidelity["NegozioBlocco"] != DBNull.Value) ? (string)drFidelity["NegozioBlocco"] : null;
                            fidelityCluster.DataAssociazioneCliente = (drFidelity["DataAssociazioneCliente"] != DBNull.Value) ? (DateTime)drFidelity["DataAssociazioneCliente"] : null;
                            fidelityCluster.DataDisattivazione = (drFidelity["DataBlocco"] != DBNull.Value) ? (DateTime)drFidelity["DataBlocco"] : null;
                            fidelityCluster.Predefinita = fidelity.Predefinita;
                            fidelityCluster.DataInserimento = fidelity.DataInserimento;                            
                        }
                        else
                        {
                            // Without a server record, the row alone supplies the values.
                            // ID_Cluster must then be a non-null int, because the unboxing cast
                            // has no DBNull check.
                            fidelityCluster.Id = (drFidelity["OnServer"] != DBNull.Value) && ((int)drFidelity["OnServer"] > 0) ? (int)drFidelity["OnServer"] : 0;
                            fidelityCluster.ClienteId = oCard.Id;
                            fidelityCluster.Attivo = (drFidelity["Attivo"] != DBNull.Value) && ((string)drFidelity["Attivo"]).Equals("Y");
                            fidelityCluster.ClusterId = (int)drFidelity["ID_Cluster"];
                            fidelityCluster.Canale = ((drFidelity["Canale"] != DBNull.Value) && (drFidelity["Canale"].ToString() != "")) ? (CanaleEnum)Enum.ToObject(typeof(CanaleEnum), (UInt16)char.Parse((string)drFidelity["Canale"])) : null;
                            fidelityCluster.CodiceNegozioDisattivazione = (drFidelity["NegozioBlocco"] != DBNull.Value) ? (string)drFidelity["NegozioBlocco"] : null;
                            fidelityCluster.DataAssociazioneCliente = (drFidelity["DataAssociazioneCliente"] != DBNull.Value) ? (DateTime)drFidelity["DataAssociazioneCliente"] : null;
                            fidelityCluster.DataDisattivazione = (drFidelity["DataBlocco"] != DBNull.Value) ? (DateTime)drFidelity["DataBlocco"] : null;
                            fidelityCluster.Predefinita = (drFidelity["Predefinita"] != DBNull.Value) && ((string)drFidelity["Predefinita"]).Equals("Y");
                        }
                        oCard.Fidelities.Add(fidelityCluster);
                    }
                }
                else if (oCard.CardID.Trim() != "")
                {
                    fidelityCluster = new FidelityClienteContract();
                    fidelityCluster.CodFidelity = oCard.CardID;
                    var cr = FidelityByCode<FidelityClienteContract>(fidelityCluster.CodFidelity);
                    FidelityClienteContract? fidelity = null;
                    if (cr.httpResult)
                    {
                        fidelity = cr.contract;
                    }
                    if (fidelity != null)
                    {
                        fidelityCluster.Id = fidelity.Id;
                        fidelityCluster.ClienteId = oCard.Id;
                        fidelityCluster.Attivo = fidelity.Attivo;
                        fidelityCluster.ClusterId = fidelity.ClusterId;
                        fidelityCluster.Canale = fidelity.Canale;
                        fidelityCluster.CodiceNegozioDisattivazione = null;
                        fidelityCluster.DataAssociazioneCliente = oCard.DataRegistrazione;
                        fidelityCluster.DataDisattivazione = null;
                        fidelityCluster.Predefinita = fidelity.Predefinita;
                        fidelityCluster.DataInserimento = fidelity.DataInserimento;
                    }
                    else
                    {
                        // An unknown code becomes a new record (Id 0) that is active and default
                        // and uses the customer's channel. ClusterId is left at its default here.
                        fidelityCluster.Id = 0;
                        fidelityCluster.ClienteId = oCard.Id;
                        fidelityCluster.Attivo = true;
                        fidelityCluster.Canale = oCard.Canale;
                        fidelityCluster.CodiceNegozioDisattivazione = null;
                        fidelityCluster.DataAssociazioneCliente = oCard.DataRegistrazione;
                        fidelityCluster.DataDisattivazione = null;
                        fidelityCluster.Predefinita = true;
                    }
                    oCard.Fidelities.Add(fidelityCluster);
                }
            }
            return oCard;
        }
        /// <summary>
        /// Matches after ToLower, so "Married" and "CONIUGATO" both give Coniugato. Any unlisted
        /// text gives Libero, and a null argument throws before the switch.
        /// </summary>
        public static StatoCivileEnum ConvertiStatoCivile(string statoCivile)
        {
            return statoCivile.ToLower() switch
            {
                "libero" => StatoCivileEnum.Libero,
                "coniugato" => StatoCivileEnum.Coniugato,
                "single" => StatoCivileEnum.Libero,
                "married" => StatoCivileEnum.Coniugato,
                "verheiratet" => StatoCivileEnum.Coniugato,
                _ => StatoCivileEnum.Libero,
            };
        }
        /// <summary>
        /// Posts to the "calcolapuntinomov" endpoint instead of "calcolapunti". Nothing else in
        /// this class calls it.
        /// </summary>
        public ContractResult<MovimentoFidelityContract> OnlyCalculatePoints(VenditaContract vendita)
        {
            Logger.Log(nameof(OnlyCalculatePoints));
            var contract = Post<ContractResult<MovimentoFidelityContract>, MovimentoFidelityContract, VenditaContract>(vendita, "/api/fidelity/Movimenti/calcolapuntinomov");
            return contract;
        }
        /// <summary>
        /// Sends the sale to the promotion endpoint and returns the PuntiFidelityResponse produced
        /// there.
        /// </summary>
        public ContractResult<PuntiFidelityResponse> ValutaPuntiFidelity(VenditaContract vendita)
        {
            Logger.Log(nameof(ValutaPuntiFidelity));

            var contract = Post<ContractResult<PuntiFidelityResponse>, PuntiFidelityResponse, VenditaContract>(vendita, "/api/Promozioni/applica/valutapuntifidelity");
            return contract;
        }

        /// <summary>
        /// Builds the minimal update that links an existing customer to another store. It returns
        /// false when the engine is off without CRM or when the card number lookup fails, which is
        /// logged. It returns true in every other case, and result is null when the customer
        /// already lists codmag, so callers must check result. For a customer with store "A" and
        /// codmag "B", result holds the NumCard, the Id and one Negozi entry for "B".
        /// </summary>
        public bool MakeClienteContractForAddNewWhs(long numcard, string codmag, out ClienteContract result, out bool R1Engine)
        {
            R1Engine = engineON;
            result = null;

            if (!engineON)
                if (!HasMicroservice(MicroserviceEnum.CRM))
                    return false;

            var cr = ClienteByNumCard<ClienteContract>(numcard);
            if (cr.httpResult)
            {
                var negozi = cr.contract.Negozi.Where(p => p.CodiceNegozio == codmag).FirstOrDefault();
                if (negozi == null)
                {
                    result = new ClienteContract();
                    result.NumCard = cr.contract.NumCard;
                    result.Id = cr.contract.Id;
                    NegozioClienteContract negozio = new NegozioClienteContract();
                    negozio.CodiceNegozio = codmag;
                    negozio.ClienteId = cr.contract.Id;
                    result.Negozi.Add(negozio);
                }
            }
            else
            {
                Logger.Error(string.Format("Cliente numcard {0} non trovato, impossibile assegnare il passaggio a negozio {1}", numcard, codmag), Database);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the NuovoCliente flag from the first row of the TD1_VEN_T table, and only an exact
        /// "Y" gives true. A missing table or column gives false, and errors while reading the
        /// value are logged and also give false.
        /// </summary>
        private bool GetNuovoCliente(DataSet dati)
        {
            bool result = false;
            if (dati.Tables.Contains("TD1_VEN_T"))
            {
                var testata = dati.Tables["TD1_VEN_T"];
                var dr = testata.Rows[0];
                try
                {
                    result = (testata.Columns.Contains("NuovoCliente") &&
                        !DBNull.Value.Equals(dr["NuovoCliente"]) &&
                        dr["NuovoCliente"].ToString().Equals("Y"));
                }

                catch (Exception ex)
                {
                    Logger.Error("GetNuovoCliente - Errore nel reperire il dato NuovoCliente dalla vendita: " + ex.Message);
                    Logger.Error(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Crea il GestionePremioContract associato alla vendita se presenti nelle righe i premi
        /// </summary>
        /// <param name="vendita"></param>
        /// <returns>GestionePremioContract</returns>
        public GestionePremioContract MakeConsegnaPremioContract(VenditaContract vendita)
        {
            GestionePremioContract? consegnaContract = null;
            var premiConsegnati = vendita.Righe.Where(p => (p.TipoRiga == TipoRigaVenditaEnum.Premio || p.TipoRiga == TipoRigaVenditaEnum.Vendita) && p.PremioId > 0);
            if (premiConsegnati.Any())
            {
                consegnaContract = new GestionePremioContract();
                consegnaContract.IdVendita = vendita.Id;
                consegnaContract.DataEvento = vendita.Data;
                consegnaContract.Note = "";
                consegnaContract.IdPremi = premiConsegnati.Select(p => p.PremioId).Distinct().ToList();
            }
            return consegnaContract;
        }
        // === Microservizio transaizoni da negozio a backoffice ===
        /// <summary>
        /// Legge i movimenti non letti 
        /// </summary>
        /// <returns></returns>
        public ContractResult<List<MovimentoPhygitalContract>> GetMovimentiPhygital(string whsCode)
        {
            Logger.Log(nameof(GetMovimentiPhygital));
            var contract = Get<ContractResult<List<MovimentoPhygitalContract>>, List <MovimentoPhygitalContract>>("/api/movimenti/Unread/" + whsCode);
            return contract;
        }
        /// <summary>
        /// Marca come letto il movimento
        /// api/movimenti/smarca/id
        /// </summary>
        /// <returns></returns>
        public ContractResult<MovimentoPhygitalContract> SmarcaMovimentoPhygital(int id)
        {
            Logger.Log(nameof(SmarcaMovimentoPhygital));
            var contract = Post<ContractResult<MovimentoPhygitalContract>, MovimentoPhygitalContract>($"/api/movimenti/smarca/{id}");
            return contract;
        }
        /// <summary>
        /// Invia il messaggio per chiudere il movimento
        /// </summary>
        /// <returns></returns>
        public ContractResult<List<ValidationResult>> ChiudiMovimentoPhygital(ChiudiMovimentoPhygitalContract dati)
        {
            Logger.Log(nameof(ChiudiMovimentoPhygital));
            var contract = Post<ContractResult<List<ValidationResult>>, List<ValidationResult>, ChiudiMovimentoPhygitalContract>(dati, "/api/movimenti/chiudi");
            return contract;
        }

        /// <summary>
        /// Legge i movimenti logistici da effettuare 
        /// </summary>
        /// <returns></returns>
        public ContractResult<List<AcquistoContract>> GetAcquistiPhygital(string whsCode)
        {
            Logger.Log(nameof(GetAcquistiPhygital));
            var contract = Get<ContractResult<List<AcquistoContract>>, List<AcquistoContract>>("/api/acquisti/unread/" + whsCode);
            return contract;
        }
        /// <summary>
        /// Marca come letto il movimento
        /// api/acquisti/smarca/id
        /// </summary>
        /// <returns></returns>
        public ContractResult<AcquistoContract> SmarcaAcquistoPhygital(int id)
        {
            Logger.Log(nameof(SmarcaAcquistoPhygital));
            var contract = Post<ContractResult<AcquistoContract>, AcquistoContract>($"/api/acquisti/smarca/{id}");
            return contract;
        }
        /// <summary>
        /// Legge i movimenti logistici da effettuare 
        /// </summary>
        /// <returns></returns>
        public ContractResult<List<FatturaContract>> GetFatturePhygital(string whsCode)
        {
            Logger.Log(nameof(GetFatturePhygital));
            var contract = Get<ContractResult<List<FatturaContract>>, List<FatturaContract>>("/api/fatture/unread/" + whsCode);
            return contract;
        }
        /// <summary>
        /// Marca come letto il movimento
        /// api/fatture/smarca/id
        /// </summary>
        /// <returns></returns>
        public ContractResult<FatturaContract> SmarcaFatturaPhygital(int id)
        {
            Logger.Log(nameof(SmarcaFatturaPhygital));
            var contract = Post<ContractResult<FatturaContract>, FatturaContract>($"/api/fatture/smarca/{id}");
            return contract;
        }
        /// <summary>
        /// Legge i movimenti logistici da effettuare 
        /// </summary>
        /// <returns></returns>
        public ContractResult<List<TaxFreeContract>> GetTaxFreePhygital(string whsCode)
        {
            Logger.Log(nameof(GetTaxFreePhygital));
            var contract = Get<ContractResult<List<TaxFreeContract>>, List<TaxFreeContract>>("/api/taxfree/unread/" + whsCode);
            return contract;
        }
        /// <summary>
        /// Marca come letto il movimento
        /// api/taxfree/smarca/id
        /// </summary>
        /// <returns></returns>
        public ContractResult<TaxFreeContract> SmarcaTaxFreePhygital(int id)
        {
            Logger.Log(nameof(SmarcaTaxFreePhygital));
            var contract = Post<ContractResult<TaxFreeContract>, TaxFreeContract>($"/api/taxfree/smarca/{id}");
            return contract;
        }

        /// <summary>
        /// Legge i movimenti  
        /// </summary>
        /// <returns></returns>
        public ContractResult<List<MovimentoCassaContract>> GetMovimentiCassaPhygital(string whsCode)
        {
            Logger.Log(nameof(GetMovimentiCassaPhygital));
            var contract = Get<ContractResult<List<MovimentoCassaContract>>, List<MovimentoCassaContract>>("/api/movimenticassa/unread/" + whsCode);
            return contract;
        }
        /// <summary>
        /// Marca come letto il movimento
        /// api/movimenticassa/smarca/id
        /// </summary>
        /// <returns></returns>
        public void SmarcaMovimentoCassaPhygital(int id)
        {
            Logger.Log(nameof(SmarcaMovimentoCassaPhygital));
            Post<ContractResult<object>, object>($"/api/movimenticassa/smarca/{id}");
        }
        /// <summary>
        /// The code is appended to the path without URL encoding.
        /// </summary>
        public ContractResult<Promozione> GetPromozioneByCode( string codice)
        {
            Logger.Log(nameof(GetPromozioneByCode));
            var contract = Get<ContractResult<Promozione>, Promozione>("/api/promozione/entity/"+codice);
            return contract;
        }
        /// <summary>
        /// Posts the request to the visit-check endpoint, and the answer comes back as a string
        /// contract.
        /// </summary>
        public ContractResult<string> VerificaVisitaInData(VerificaVisitaInDataRequest request)
        {
            Logger.Log(nameof(VerificaVisitaInData));
            var contract = Post<ContractResult<string>, string, VerificaVisitaInDataRequest>(request, "/api/Promozioni/applica/vp/visitaindata");
            return contract;
        }
        public ContractResult<List<DettaglioVisitaResponse>> VisitePremiateNelPeriodo(VisiteNelPeriodoRequest request)
        {
            Logger.Log(nameof(VisitePremiateNelPeriodo));
            var contract = Post<ContractResult<List<DettaglioVisitaResponse>>, List<DettaglioVisitaResponse>, VisiteNelPeriodoRequest>(request, "/api/Promozioni/applica/vp/visiteperiodo");
            return contract;
        }
        /// <summary>
        /// Returns a summary list from the promotion engine for the given request.
        /// </summary>
        public ContractResult<List<RiepilogoVisitaPremiataResponse>> RiepilogoVisitePremiate(RiepilogoVisitaPremiataRequest request)
        {
            Logger.Log(nameof(RiepilogoVisitePremiate));
            var contract = Post<ContractResult<List<RiepilogoVisitaPremiataResponse>>, List<RiepilogoVisitaPremiataResponse>, RiepilogoVisitaPremiataRequest>(request, "/api/promozioni/applica/vp/riepilogo");
            return contract;
        }
        /// <summary>
        /// /api/promozioni/applica/vp/registravisita
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ContractResult<RegistrazioneVisitaResponse> RegistraVisitaPremiata(VenditaContract request)
        {
            Logger.Log(nameof(RegistraVisitaPremiata));
            var contract = Post<ContractResult<RegistrazioneVisitaResponse>, RegistrazioneVisitaResponse, VenditaContract>(request, "/api/promozioni/applica/vp/registravisita");
            return contract;
        }
        /// <summary>
        /// /api/promozioni/applica/vendita/registra
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ContractResult<List<ValidationResult>> RegistraVendita(VenditaContract request)
        {
            Logger.Log(nameof(RegistraVendita));
            var contract = Post<ContractResult<List<ValidationResult>>, List<ValidationResult>, VenditaContract>(request, "/api/promozioni/applica/vendita/registra");
            return contract;
        }
        /// <summary>
        /// Looks up a voucher code through the promotion engine, with the code appended to the path
        /// as it is.
        /// </summary>
        public ContractResult<BuonoValidoContract> RecuperaBuonoValido(string codice)
        {
            Logger.Log(nameof(RecuperaBuonoValido));
            var contract = Get<ContractResult<BuonoValidoContract>, BuonoValidoContract>("/api/promozioni/applica/buono/" + codice);
            return contract;
        }
        /// <summary>
        /// Checks a code's use through the promotion engine, with the code appended to the path as
        /// it is.
        /// </summary>
        public ContractResult<VerificaBruciaturaResponse> VerificaCodiceBruciatura(string codice)
        {
            Logger.Log(nameof(VerificaCodiceBruciatura));
            var contract = Get<ContractResult<VerificaBruciaturaResponse>, VerificaBruciaturaResponse>("/api/promozioni/applica/cartolina/verificauso/" + codice);
            return contract;
        }
        /// <summary>
        /// Returns a non-blank barcode unchanged and untrimmed. Otherwise it reads one barcode for
        /// the item and size from TD1_BARCODE. barcode must not be null, because Trim runs before
        /// the try. A query error is logged and gives "".
        /// </summary>
        public string GetSKU(string barcode, string ItemCode, int Indtag)
        {
            string sku = "";

            if (barcode.Trim() != "")
            {
                return barcode;
            }
            try
            {
                string cmdtxt = @"SELECT top 1 BarCode FROM TD1_BARCODE with(nolock) Where ItemCode = @ItemCode and IndTag = @IndTag";
                using (var stmt = Database.GetSqlStringCommand(cmdtxt))
                {
                    Database.AddInParameter(stmt, "ItemCode", DbType.String, ItemCode);
                    Database.AddInParameter(stmt, "IndTag", DbType.Int32, Indtag);
                    using (var reader = Database.ExecuteReader(stmt))
                    {
                        if (reader.Read())
                        {
                            sku = DataUtils.ReadString(reader["BarCode"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Errore nel reperimento dell'SKU per " + ItemCode + " tag " + Indtag.ToString() + ": " + ex.Message);
                Logger.Error(ex);
            }
            return sku;
        }

        /// <summary>
        /// Returns the measure of the given size index in the item's size grid by joining the item
        /// extension to TD1_TAGLIE. It returns "" when there is no match or the query fails.
        /// </summary>
        public string GetMisura(string ItemCode, int Indtag)
        {
            string misura = "";
            try
            {
                string cmdtxt = @"SELECT Misura
                               FROM TD1_OITM_S1 a with(nolock) 
                                join TD1_TAGLIE b with(nolock) on a.CODTAGOPE = b.CODTAGOPE
                               Where a.ItemCode = @ItemCode and b.IndTag = @IndTag";
                using (var stmt = Database.GetSqlStringCommand(cmdtxt))
                {
                    Database.AddInParameter(stmt, "ItemCode", DbType.String, ItemCode);
                    Database.AddInParameter(stmt, "IndTag", DbType.Int32, Indtag);
                    using (var reader = Database.ExecuteReader(stmt))
                    {
                        if (reader.Read())
                        {
                            misura = DataUtils.ReadString(reader["Misura"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Errore nel reperimento della Misura per " + ItemCode + " tag " + Indtag.ToString() + ": " + ex.Message);
                Logger.Error(ex);
            }
            return misura;
        }

        /// <summary>
        /// Maps the season code of the item's purchase campaign to a PeriodoEnum: PE and SS give
        /// PE, FW and AI give AI, and any other code gives CO. An item with no campaign row keeps
        /// the initial "CO", so it also gives CO, as does a query error.
        /// </summary>
        public PeriodoEnum GetPeriodo(string ItemCode)
        {
            PeriodoEnum periodo = PeriodoEnum.CO;
            try
            {
                string perCR3 = "CO";
                string cmdtxt = @"SELECT Periodo 
                                FROM TD1_OITM_S1 a with(nolock) join TD1_CAMPACQU b with(nolock) on a.CAMPACQU = b.Code
                                Where ItemCode = @ItemCode";
                using (var stmt = Database.GetSqlStringCommand(cmdtxt))
                {
                    Database.AddInParameter(stmt, "ItemCode", DbType.String, ItemCode);
                    using (var reader = Database.ExecuteReader(stmt))
                    {
                        if (reader.Read())
                        {
                            perCR3 = DataUtils.ReadString(reader["Periodo"]);
                        }
                    }
                }
                switch (perCR3)
                {
                    case "PE":
                    case "SS":
                        periodo = PeriodoEnum.PE;
                        break;

                    case "FW":
                    case "AI":
                        periodo = PeriodoEnum.AI;
                        break;
                    default:
                        periodo = PeriodoEnum.CO;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Errore nel reperimento del perido per " + ItemCode + ": " + ex.Message);
                Logger.Error(ex);
            }
            return periodo;
        }

        /// <summary>
        /// A one-to-one mapping of the local row kinds. Any value not listed falls to the enum's
        /// default, the member with value 0.
        /// </summary>
        public static TipoRigaVenditaEnum ConvertiTipoRiga(TipoRiga tipoRiga)
        {
            return tipoRiga switch
            {
                TipoRiga.Vendita => TipoRigaVenditaEnum.Vendita,
                TipoRiga.Reso => TipoRigaVenditaEnum.Reso,
                TipoRiga.Acconto => TipoRigaVenditaEnum.Acconto,
                TipoRiga.Rimborso => TipoRigaVenditaEnum.Rimborso,
                TipoRiga.Buono => TipoRigaVenditaEnum.Buono,
                TipoRiga.Testo => TipoRigaVenditaEnum.Testo,
                TipoRiga.Omaggio => TipoRigaVenditaEnum.Omaggio,
                TipoRiga.Promozione => TipoRigaVenditaEnum.Promozione,
                TipoRiga.Premio => TipoRigaVenditaEnum.Premio,
                TipoRiga.ResoOmaggio => TipoRigaVenditaEnum.ResoOmaggio,
                TipoRiga.ResoPremio => TipoRigaVenditaEnum.ResoPremio,
                TipoRiga.Campione => TipoRigaVenditaEnum.Campione,
                _ => default(TipoRigaVenditaEnum)
            };
        }
        /// <summary>
        /// Turns each CLUSTER_BSR row into a voucher to issue. A row whose cast fails, because of
        /// DBNull or a different column type, is logged and skipped while the other rows are kept.
        /// A missing table gives an empty list.
        /// </summary>
        private List<BuonoRetailContract> GetBuoniDaEmettere(DataSet dati)
        {
            List<BuonoRetailContract> result = new List<BuonoRetailContract>();
            if (dati.Tables.Contains("CLUSTER_BSR"))
            {
                var testata = dati.Tables["CLUSTER_BSR"];
                DataRow dr = null;
                for (int i = 0; i <= testata.Rows.Count - 1; i++)
                {
                    BuonoRetailContract buono = new BuonoRetailContract();
                    dr = testata.Rows[i];
                    try
                    {
                        buono.Codice = (string)dr["Codice"];
                        buono.InizioValidita = (DateTime)dr["DataInizio"];
                        buono.FineValidita = (DateTime)dr["DataScadenza"];
                        buono.IDNegozio = (int)dr["IDNegozio"];
                        buono.ScontoPercentuale = (decimal)dr["ScontoPercentuale"];
                        buono.ScontoValore = (decimal)dr["ScontoValore"];
                        buono.CodicePromozione = (string)dr["CodicePromozione"];
                        // The BuonoID column goes into ClusterID.
                        buono.ClusterID = (int)dr["BuonoID"];
                        result.Add(buono);
                    }

                    catch (Exception ex)
                    {
                        Logger.Error("GetBuoniDaEmettere - Errore nel popolare i buoni da emettere: " + ex.Message);
                        Logger.Error(ex);
                    }
                }
            }
            return result;
        }

        private ContractResult<List<MicroserviceInfoContract>> FetchMicroservicesInfo()
        {
            return Get<ContractResult<List<MicroserviceInfoContract>>, List<MicroserviceInfoContract>>("/api/configuration/microservices");

        }
        /// <summary>
        /// Answers from the cache when it holds entries, so microservices added on the engine later
        /// are not seen until the process restarts. Otherwise it fetches once. On failure the cache
        /// is still empty, so the answer is false. On success the cache is filled and searched.
        /// </summary>
        public bool HasMicroservice(MicroserviceEnum microservice)
        {
            if (MicroservicesInstalled.Any())
                return MicroservicesInstalled.Any(c => c.MicroServizio.Equals(microservice));
            var cr = FetchMicroservicesInfo();
            if (!cr.httpResult)
                return MicroservicesInstalled.Any(c => c.MicroServizio.Equals(microservice));
            MicroservicesInstalled.Clear();
            MicroservicesInstalled.AddRange(cr.contract);
            return MicroservicesInstalled.Any(c => c.MicroServizio.Equals(microservice));
        }
        // ==== VENDITA ==== 
        public ContractResult<VenditaContract> Sale(int id)
        {
            Logger.Log(nameof(Sale));
            var contract = Get<ContractResult<VenditaContract>, VenditaContract>("/api/vendite/" + id);
            return contract;
        }
        /// <summary>
        /// Creates the sale with POST, and on 200 the returned contract carries the new server Id.
        /// </summary>
        public ContractResult<VenditaContract> SaveSale(VenditaContract request)
        {
            Logger.Log(nameof(SaveSale));
            var contract = Post<ContractResult<VenditaContract>, VenditaContract, VenditaContract>(request, "/api/vendite");
            return contract;
        }
        /// <summary>
        /// Updates an existing sale with PUT on the same path that SaveSale posts to.
        /// </summary>
        public ContractResult<VenditaContract> UpdateSale(VenditaContract request)
        {
            Logger.Log(nameof(UpdateSale));
            var contract = Put<ContractResult<VenditaContract>, VenditaContract, VenditaContract>(request, "/api/vendite");
            return contract;
        }
        /// <summary>
        /// Finds a sale by local id, store and till number. The enum is formatted by name in the
        /// query string, so CanaleEnum.Negozio is sent as "canale=Negozio", and negozio is inserted
        /// without URL encoding.
        /// </summary>
        public ContractResult<VenditaContract> GetSale(int IdLocale, string negozio, int numcassa, CanaleEnum canale)
        {
            Logger.Log(nameof(GetSale));

            var contract = Get<ContractResult<VenditaContract>, VenditaContract>($"/api/vendite/single?idLocale={IdLocale}&negozio={negozio}&numCassa={numcassa}&canale={canale}");
            return contract;
        }
        /// <summary>
        /// Pushes one local sale and its fidelity, prize and promotion movements. It returns 0 when
        /// the engine is off and HasMicroservice reports no Reward microservice, the server sale id
        /// when every required step succeeds, and -1 otherwise. The contract is built before the
        /// existence check, so the local SQL lookups run even for a sale already on the server.
        /// </summary>
        public int RegistraVendita(Vendita vendita, DataSet dati)
        {
            int result = -1;
            if (!engineON)
                if (!HasMicroservice(MicroserviceEnum.Reward))
                    return 0;
            Logger.Log("RegistraVenditaR1Engine");
            var venditaContract = MakeVenditaContract(vendita, dati);
            int idven = 0;
            bool businessLogic = true;
            var cr = GetSale(vendita.ID_Locale, vendita.CodMag, vendita.NumCas, CanaleEnum.Negozio);

            // A failed lookup by local id, store and till is treated as "not stored yet", and the
            // sale is saved. If the lookup succeeds, the existing server id is reused and nothing
            // is saved.
            if (venditaContract != null && !cr.httpResult)
            {
                var v = SaveSale(venditaContract);
                businessLogic = v.httpResult;
                // A failed save gives -1, so everything under the idven > 0 check is skipped and
                // the method returns -1.
                idven = v.contract?.Id ?? -1;
            }
            else
            {
                idven = cr.contract.Id;
            }
            if (idven > 0)
            {

                venditaContract.Id = idven;
                // Select with a side effect does nothing until it is enumerated. ToList forces the
                // enumeration, so every row gets the server sale id.
                venditaContract.Righe.Select(s => { s.VenditaId = idven; return idven; }).ToList();

                if(!(string.IsNullOrEmpty(venditaContract.CodFidelity)))
                {
                    // This one request object is used both for the fidelity movement check and the
                    // prize movement check below.
                    var prmrq = new SearchMovByIdVenditaRequest() { IdVendita = venditaContract.Id, Canale = CanaleEnum.Negozio };
                    //o vendita gestionale non deve registrare movimenti fidelity 
                    if (!(venditaContract.RtType == TipoVenditaEnum.Gestionale))
                    {
                        //se non sono gia stati aggiunti via ws:
                        var checkifvendPresent = MovimentoFidelityByIdVendita(prmrq);
                        // Any non-success reply, including 404, counts as "no movement yet".
                        // businessLogic is then replaced by the points result rather than combined
                        // with it. When a movement already exists, the points step is skipped and
                        // the save result stands.
                        if (!checkifvendPresent.httpResult)
                        {
                            var cr2 = CalculatePoints(venditaContract);
                            businessLogic = cr2.httpResult;
                            if (cr2.ValidationResults != null && cr2.ValidationResults.Count > 0)
                            {
                                foreach (ValidationResult v in cr2.ValidationResults)
                                    Logger.Error($"CalculatePoints - Vendita {venditaContract.Id}: " + v.ErrorCode.ToString() + " " + v.Message, Database);
                            }
                        }
                    }
                    //se sono stati scaricati premi fidelity:
                    GestionePremioContract? ritiro = MakeConsegnaPremioContract(venditaContract);
                    // The prize step runs only when the sale has rows with a prize id and no prize
                    // movement is found for the sale. Its outcome is combined with AND into the
                    // earlier result.
                    if (ritiro != null)
                    {
                        //se non sono gia stati aggiunti via ws:
                        var checkifpremPresent = MovimentoPremioByIdVendita(prmrq);
                        if (!checkifpremPresent.httpResult)
                        {
                            var cr3 = ConsegnaPremio(ritiro);
                            businessLogic = businessLogic && cr3.httpResult;
                            if (cr3.ValidationResults != null && cr3.ValidationResults.Count > 0)
                            {
                                foreach (ValidationResult v in cr3.ValidationResults)
                                    Logger.Error($"ConsegnaPremio - Vendita {venditaContract.Id}: " + v.ErrorCode.ToString() + " " + v.Message, Database);
                            }
                        }
                    }

                    var cr4 = RegistraVisitaPremiata(venditaContract);
                    // A 400 from the visit registration still counts as success, so a sale the
                    // visit rules reject is not marked as failed, while its validation messages
                    // are logged below.
                    businessLogic = businessLogic && (cr4.httpResult || cr4.StatusCode == System.Net.HttpStatusCode.BadRequest);
                    if (cr4.ValidationResults != null && cr4.ValidationResults.Count > 0)
                    {
                        foreach (ValidationResult v in cr4.ValidationResults)
                            Logger.Error($"RegistraVisitaPremiata - Vendita {venditaContract.Id}: " + v.ErrorCode.ToString() + " " + v.Message, Database);
                    }
                    // With a fidelity code, the id is returned only if every fidelity step passed.
                    // Without one, the id is returned directly.
                    if (businessLogic)
                        result = idven;
                }
                else
                {
                    result = idven;
                }

                Logger.Log($"Registro tutti i movimenti legati alle promozioni per la vendita {venditaContract.Id}");
                // This call runs for every stored sale, with or without a fidelity code. Its
                // argument is a VenditaContract, so it resolves to the endpoint wrapper and not to
                // this method. A failed reply overrides any earlier success with -1.
                var cr5 = RegistraVendita(venditaContract);
                if (cr5.ValidationResults != null && cr5.ValidationResults.Count > 0)
                {
                    foreach (ValidationResult v in cr5.ValidationResults)
                        Logger.Error($"RegistraPromoVendita - Vendita {venditaContract.Id}: " + v.ErrorCode.ToString() + " " + v.Message, Database);
                }
                if (!cr5.httpResult)
                    result = -1;
            }
            return result;

        }

        /// <summary>
        /// Sends the rebuilt sale with PUT. It returns 0 when the engine is off and HasMicroservice
        /// reports no Reward microservice, and otherwise the id returned by the server. A failed
        /// PUT, or a success without a body, gives -1.
        /// </summary>
        public int AggiornaVendita(Vendita vendita)
        {
            int result = -1;
            if (!engineON)
                if (!HasMicroservice(MicroserviceEnum.Reward))
                    return 0;
            Logger.Log("AggiornaVenditaR1Engine");
            // se c'è già la vendita in R1Engine la aggiorna
            var venditaContract = MakeUpdateVenditaContract(vendita);
            bool businessLogic = true;
            if (venditaContract != null)
            {

                var v = UpdateSale(venditaContract);
                businessLogic = v.httpResult;
                int idven = v.contract?.Id ?? -1;
                if (businessLogic)
                    result = idven;
            }
            return result;

        }
        /// <summary>
        /// Maps a local sale to a new engine sale, with Id and VenditaId set to 0 or OnServer.
        /// RtType must be exactly one character, and its code becomes the enum value, so "R"
        /// becomes 82. Each row costs three SQL queries (measure, SKU, season): a 4-row sale runs
        /// 12, plus one query per payment type, one article search and, with a fidelity code, one
        /// fidelity GET.
        /// </summary>
        public VenditaContract MakeVenditaContract(Vendita vendita, DataSet dati)
        {
            VenditaContract result = new VenditaContract();
            result.Id = vendita.OnServer;
            result.Negozio = vendita.CodMag;
            result.NumCassa = vendita.NumCas;
            result.RtType = (TipoVenditaEnum)Enum.ToObject(typeof(TipoVenditaEnum), (UInt16)char.Parse(vendita.RtType));
            result.Totale = vendita.TotSco;
            result.TotaleQta = (decimal)vendita.TotQta;
            result.Sconto = vendita.Sconto1;
            result.Data = vendita.DatSco;
            result.CodFidelity = vendita.CodFidelity;
            result.Canale = CanaleEnum.Negozio;
            result.NuovoCliente = false;
            result.NumeroScontrino = vendita.NumSco;
            result.Divisa = vendita.DocCur;
            result.BaseVenditaId = GetBaseIdAnnullato(vendita.ID, vendita.RtType);
            result.IdLocale = vendita.ID_Locale;
            if (vendita.CardRef != null)
            {
                result.ClienteID = vendita.CardRef.OnServer;
                // A linked card replaces CodFidelity with its CardID, even an empty one. The
                // cluster lookup further down still uses vendita.CodFidelity.
                result.CodFidelity = vendita.CardRef.CardID;
            }
            else
            {
                result.ClienteID = 0;
            }
            // Without the DataSet, no vouchers are added and NuovoCliente stays false.
            if (dati != null)
            {
                result.Buoni = GetBuoniDaEmettere(dati);
                result.NuovoCliente = GetNuovoCliente(dati);
            }
            VenditaRigaContract riga;
            foreach (var r in vendita.Righe)
            {
                riga = new VenditaRigaContract();
                riga.Id = 0;
                riga.VenditaId = 0;
                riga.CodiceArticolo = r.ItemCode;
                riga.CodiceBruciatura = r.CodBruciatura;
                riga.CodicePromozione = r.CodPromo;
                riga.Descrizione = r.ItemName;
                riga.NumeroRiga = r.ID_Riga;
                riga.PrezzoListino = r.PrzLst;
                riga.PrezzoUnitario = r.UnitPrice;
                riga.PremioId = r.IdPremio;
                riga.Qta = r.Qta;
                // The four row discounts are combined into one value by
                // DataUtils.CalcolaScontiInCascata.
                riga.Sconto = DataUtils.CalcolaScontiInCascata(r.ScoRig1,r.ScoRig2,r.ScoRig3,r.ScoRig4);
                riga.TipoRiga = ConvertiTipoRiga(r.TipRiga);
                riga.Totale = r.NetRiga;
                riga.VAT = r.PrcIva;
                riga.IndiceTaglia = r.IndTag;
                riga.Misura = GetMisura(r.ItemCode, r.IndTag);
                riga.SKU = GetSKU(r.Barcode, r.ItemCode, r.IndTag);
                riga.Periodo = GetPeriodo(r.ItemCode);
                riga.Articolo = null;
                riga.CodiceBuono = r.BarcodePromo;
                result.Righe.Add(riga);
            }
            PagamentoVenditaContract pag;
            // Each local payment becomes one payment line. A sale without payment lines gets a
            // single line for TotPag using the header's payment code.
            if (vendita.Pagamenti != null && vendita.Pagamenti.Count > 0)
            {
                foreach (var p in vendita.Pagamenti)
                {
                    pag = new PagamentoVenditaContract();
                    pag.Id = 0;
                    pag.VenditaId = 0;
                    pag.Importo = p.Importo;
                    pag.Divisa = vendita.DocCur;
                    pag.TipoPagamento = GetTipoPagamento(p.CodPag);
                    pag.Descrizione = p.CodPag;
                    result.Pagamenti.Add(pag);
                }
            }
            else
            {
                pag = new PagamentoVenditaContract();
                pag.Id = 0;
                pag.VenditaId = 0;
                pag.Importo = vendita.TotPag;
                pag.Divisa = vendita.DocCur;
                pag.TipoPagamento = GetTipoPagamento(vendita.CodPag);
                pag.Descrizione = vendita.CodPag;
                result.Pagamenti.Add(pag);
            }

            // Only rows that carry merchandise (sale, return, prize, gift, promotion and sample
            // kinds and their returns) are looked up. Deposit, refund, voucher and text rows keep
            // Articolo null.
            var codart = result.Righe.Where(p => p.TipoRiga == TipoRigaVenditaEnum.Vendita || p.TipoRiga == TipoRigaVenditaEnum.Reso || p.TipoRiga == TipoRigaVenditaEnum.Premio || p.TipoRiga == TipoRigaVenditaEnum.ResoPremio || p.TipoRiga == TipoRigaVenditaEnum.ResoOmaggio || p.TipoRiga == TipoRigaVenditaEnum.Omaggio || p.TipoRiga == TipoRigaVenditaEnum.Promozione || p.TipoRiga == TipoRigaVenditaEnum.Campione).Select(s => s.CodiceArticolo).ToList();

            var arts = ArticoliByCode(codart);
            if (arts.httpResult && arts.ContractSearchResponse != null)
            {
                List<ArticoloContract>? articoli = arts.ContractSearchResponse.Results;
                // Each returned article is attached to every row with the same code, using the
                // same Select-and-ToList side effect. Rows whose code the engine did not return
                // keep Articolo null, and a failed search leaves every row without an article.
                articoli.ForEach(p =>
                {
                    result.Righe.Where(w => w.CodiceArticolo == p.Codice).Select(s => { s.Articolo = p; return p; }).ToList();
                });
            }
            if(!(string.IsNullOrEmpty(vendita.CodFidelity)))
            {
                var cr5 = FidelityByCode <FidelityClienteContract>(vendita.CodFidelity);
                if (cr5.httpResult && cr5.contract != null)
                    result.ClusterFidelityID = cr5.contract.ClusterId;
            }
            return result;
        }
        /// <summary>
        /// Builds the PUT body for a sale already on the server. The server copy is fetched by
        /// OnServer so that rows keep their server ids, matched by NumeroRiga. Rows and payments
        /// carry result.Id as VenditaId. Unlike MakeVenditaContract, it adds no vouchers, leaves
        /// NuovoCliente false, runs no article lookup and does not take CodFidelity from the linked
        /// card.
        /// </summary>
        public VenditaContract MakeUpdateVenditaContract(Vendita vendita)
        {
            VenditaContract result = new VenditaContract();
            VenditaContract venditaContract = null;
            result.Id = vendita.OnServer;
            var cr = Sale(result.Id);
            if (cr.httpResult)
            {
                venditaContract = cr.contract;
            }
            result.Negozio = vendita.CodMag;
            result.NumCassa = vendita.NumCas;
            result.RtType = (TipoVenditaEnum)Enum.ToObject(typeof(TipoVenditaEnum), (UInt16)char.Parse(vendita.RtType));
            result.Totale = vendita.TotSco;
            result.TotaleQta = (decimal)vendita.TotQta;
            result.Sconto = vendita.Sconto1;
            result.Data = vendita.DatSco;
            result.CodFidelity = vendita.CodFidelity;
            result.Canale = CanaleEnum.Negozio;
            result.NuovoCliente = false;
            result.NumeroScontrino = vendita.NumSco;
            result.IdLocale = vendita.ID_Locale;
            result.Divisa = vendita.DocCur;
            result.BaseVenditaId = GetBaseIdAnnullato(vendita.ID, vendita.RtType);
            if (vendita.CardRef != null)
            {
                result.ClienteID = vendita.CardRef.OnServer;
            }
            else
            {
                result.ClienteID = 0;
            }
            VenditaRigaContract riga;
            foreach (var r in vendita.Righe)
            {
                riga = new VenditaRigaContract();
                // A row that the server copy lacks, or every row when the fetch failed, goes up
                // with Id 0.
                riga.Id = venditaContract?.Righe.Where(p => p.NumeroRiga == r.ID_Riga).FirstOrDefault()?.Id ?? 0;
                // Rows point at the server sale id directly, instead of being updated after a save
                // as in RegistraVendita.
                riga.VenditaId = result.Id;
                riga.CodiceArticolo = r.ItemCode;
                riga.CodiceBruciatura = r.CodBruciatura;
                riga.CodicePromozione = r.CodPromo;
                riga.Descrizione = r.ItemName;
                riga.NumeroRiga = r.ID_Riga;
                riga.PrezzoListino = r.PrzLst;
                riga.PrezzoUnitario = r.UnitPrice;
                riga.PremioId = r.IdPremio;
                riga.Qta = r.Qta;
                riga.Sconto = DataUtils.CalcolaScontiInCascata(r.ScoRig1, r.ScoRig2, r.ScoRig3, r.ScoRig4);
                riga.TipoRiga = ConvertiTipoRiga(r.TipRiga);
                riga.Totale = r.NetRiga;
                riga.VAT = r.PrcIva;
                riga.Articolo = null;
                riga.CodiceBuono = r.BarcodePromo;
                riga.IndiceTaglia = r.IndTag;
                riga.Misura = GetMisura(r.ItemCode, r.IndTag);
                riga.SKU = GetSKU(r.Barcode, r.ItemCode, r.IndTag);
                riga.Periodo = GetPeriodo(r.ItemCode);
                result.Righe.Add(riga);
            }
            PagamentoVenditaContract pag;
            if (vendita.Pagamenti != null && vendita.Pagamenti.Count > 0)
            {
                foreach (var p in vendita.Pagamenti)
                {
                    pag = new PagamentoVenditaContract();
                    // Payment ids are always 0, because nothing matches them against the server
                    // copy.
                    pag.Id = 0;
                    pag.VenditaId = result.Id;
                    pag.Importo = p.Importo;
                    pag.Divisa = vendita.DocCur;
                    pag.TipoPagamento = GetTipoPagamento(p.CodPag);
                    pag.Descrizione = p.CodPag;
                    result.Pagamenti.Add(pag);
                }
            }
            else
            {
                pag = new PagamentoVenditaContract();
                pag.Id = 0;
                pag.VenditaId = result.Id;
                pag.Importo = vendita.TotPag;
                pag.Divisa = vendita.DocCur;
                pag.TipoPagamento = GetTipoPagamento(vendita.CodPag);
                pag.Descrizione = vendita.CodPag;
                result.Pagamenti.Add(pag);
            }
            if (!(string.IsNullOrEmpty(vendita.CodFidelity)))
            {
                var cr5 = FidelityByCode<FidelityClienteContract>(vendita.CodFidelity);
                if (cr5.httpResult && cr5.contract != null)
                    result.ClusterFidelityID = cr5.contract.ClusterId;
            }
            return result;
        }
        /// <summary>
        /// Returns the server id (OnServer) of the sale that this one refers back to, or null. For
        /// RtType "R", the match uses the reference number, till and store recorded on this sale's
        /// rows, with the store resolved through the intercompany table. For "A", it uses
        /// ID_STORNATO on the same till and store. Any other type returns null without a query. A
        /// missing match or a query error also gives null.
        /// </summary>
        public int? GetBaseIdAnnullato(int idVendita, string RtType)
        {
            int? result = null;
            try
            {
                string cmdtxt = "";
                if (RtType == "R")
                {
                    cmdtxt = @" select top(1) a.OnServer as ID 
                            from td1_Ven_t a
                            where exists ( select * 
				                            from td1_ven_r b with(nolock) 
				                            join TADONE_COMMON.dbo.SYS_WHSINTERCOMP c with(nolock) on b.IDINTERCRESO =  c.ID
				                            where b.ID_TESTATA = @ID and a.id_locale = b.NUMSCORESO and a.NUMCAS = b.NUMCASRESO and a.CODMAG = c.WhsCode collate SQL_Latin1_General_CP1_CI_AS) ";
                }
                else if (RtType == "A")
                {
                    cmdtxt = @" select top(1) a.OnServer as ID
                                from TD1_VEN_T a
                                where exists(select*
                                            from TD1_VEN_T b with(nolock)
                                            where b.ID =  @ID and b.ID_STORNATO = a.ID_LOCALE  and a.NUMCAS = b.NUMCAS and a.CODMAG = b.CODMAG)";
                }
                else
                {
                    return null;
                }
                using (var stmt = Database.GetSqlStringCommand(cmdtxt))
                {
                    Database.AddInParameter(stmt, "ID", DbType.Int32, idVendita);
                    using (var reader = Database.ExecuteReader(stmt))
                    {
                        if (reader.Read())
                        {
                            result = DataUtils.ReadInt(reader["ID"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Errore nel reperimento della vendita di riferiemnto: " + ex.Message);
                Logger.Error(ex);
            }
            return result;
        }
        /// <summary>
        /// Looks up the payment code in TD1_CONDPAG and maps its TipPag letter: A Assegno, R
        /// CartaCredito, B Bancomat, X Credito, T BuonoPasto, Z Altro. An unknown code keeps the
        /// initial "C", so it gives Contanti, as do any other letter and a query error.
        /// </summary>
        public TipoPagamentoEnum GetTipoPagamento(string CodPag)
        {
            TipoPagamentoEnum result = TipoPagamentoEnum.Contanti;
            try
            {
                string cmdtxt = @"SELECT * FROM TD1_CONDPAG with(nolock) Where CodPag = @CodPag";
                string tipoPag = "C";
                using (var stmt = Database.GetSqlStringCommand(cmdtxt))
                {
                    Database.AddInParameter(stmt, "CodPag", DbType.String, CodPag);
                    using (var reader = Database.ExecuteReader(stmt))
                    {
                        if (reader.Read())
                        {
                            tipoPag = DataUtils.ReadString(reader["TipPag"]);
                        }
                    }
                }
                switch (tipoPag)
                {
                    case "A":
                        result = TipoPagamentoEnum.Assegno;
                        break;
                    case "R":
                        result = TipoPagamentoEnum.CartaCredito;
                        break;
                    case "B":
                        result = TipoPagamentoEnum.Bancomat;
                        break;
                    case "X":
                        result = TipoPagamentoEnum.Credito;
                        break;
                    case "T":
                        result = TipoPagamentoEnum.BuonoPasto;
                        break;
                    case "Z":
                        result = TipoPagamentoEnum.Altro;
                        break;
                    default:
                        result = TipoPagamentoEnum.Contanti;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Errore nel reperimento del tipo pagamento per " + CodPag + ": " + ex.Message);
                Logger.Error(ex);
            }
            return result;
        }
        /// <summary>
        /// Uses the same letter mapping as the string overload, but with the letter already known,
        /// so no query is run, and every unlisted character gives Contanti.
        /// </summary>
        public TipoPagamentoEnum GetTipoPagamento(char tipPag)
        {
            TipoPagamentoEnum result = TipoPagamentoEnum.Contanti;
            try
            {
                switch (tipPag)
                {
                    case 'A':
                        result = TipoPagamentoEnum.Assegno;
                        break;
                    case 'R':
                        result = TipoPagamentoEnum.CartaCredito;
                        break;
                    case 'B':
                        result = TipoPagamentoEnum.Bancomat;
                        break;
                    case 'X':
                        result = TipoPagamentoEnum.Credito;
                        break;
                    case 'T':
                        result = TipoPagamentoEnum.BuonoPasto;
                        break;
                    case 'Z':
                        result = TipoPagamentoEnum.Altro;
                        break;
                    default:
                        result = TipoPagamentoEnum.Contanti;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Errore nel reperimento del tipo pagamento per " + tipPag.ToString() + ": " + ex.Message);
                Logger.Error(ex);
            }
            return result;
        }
        /// <summary>
        /// Lists the unread vouchers for the store. SmarcaVoucherByPhygital marks one as read.
        /// </summary>
        public ContractResult<List<VoucherContract>> GetVouchersPhygital(string whsCode)
        {
            Logger.Log(nameof(GetVouchersPhygital));
            var contract = Get<ContractResult<List<VoucherContract>>, List<VoucherContract>>("/api/voucher/unread/" + whsCode);
            return contract;
        }
        /// <summary>
        /// The reply is discarded, and failures appear only in the helper's log.
        /// </summary>
        public void SmarcaVoucherByPhygital(int id)
        {
            Logger.Log(nameof(SmarcaVoucherByPhygital));
            Post<ContractResult<object>, object>($"/api/voucher/smarca/{id}");
        }
        public ContractResult<VoucherInfoResponse> GetVoucherInfoByID(int id)
        {
            Logger.Log(nameof(GetVoucherInfoByID));
            var contract = Get<ContractResult<VoucherInfoResponse>, VoucherInfoResponse>("/api/voucher/info/" + id);
            return contract;
        }
        /// <summary>
        /// Looks up a voucher by its custom code instead of its numeric id, with the code appended
        /// to the path without encoding.
        /// </summary>
        public ContractResult<VoucherInfoResponse> GetVoucherInfoByCustomID(string codice)
        {
            Logger.Log(nameof(GetVoucherInfoByCustomID));
            var contract = Get<ContractResult<VoucherInfoResponse>, VoucherInfoResponse>("/api/voucher/info/bycustomid/" + codice);
            return contract;
        }
        /// <summary>
        /// Issues a voucher with POST and, on 200, returns the engine's voucher details.
        /// </summary>
        public ContractResult<VoucherInfoResponse> EmettiVoucher(VoucherEmessoRequest voucher)
        {
            Logger.Log(nameof(EmettiVoucher));
            var contract = Post<ContractResult<VoucherInfoResponse>, VoucherInfoResponse, VoucherEmessoRequest>(voucher, "/api/voucher/emetti");
            return contract;
        }
        /// <summary>
        /// Redeems a voucher, and the engine's validation list comes back as the contract.
        /// </summary>
        public ContractResult<List<ValidationResult>> RiscuotiVoucher(VoucherRiscossoRequest voucher)
        {
            Logger.Log(nameof(RiscuotiVoucher));
            var contract = Post<ContractResult<List<ValidationResult>>, List<ValidationResult>, VoucherRiscossoRequest>(voucher, "/api/voucher/riscuoti");
            return contract;
        }
        /// <summary>
        /// A POST with no body and the code in the path. The raw result is returned so that the
        /// caller can check httpResult and the status.
        /// </summary>
        public ContractResult<object> AnnullaVoucher(string codice)
        {
            Logger.Log(nameof(AnnullaVoucher));
            var contract = Post<ContractResult<object>,object>("/api/voucher/annulla/" + codice);
            return contract;
        }
    }
}
