// Stand-in for the R1Engine REST server: sign-in, token check, JSON through Newtonsoft.Json, and the predicate search.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TadOne.Common.Logging;
using TelnoVex.R1Engine.BL.Contracts;

namespace R1EngineServer
{
    public static partial class ServerR1Engine
    {
        private static readonly JsonSerializerSettings senzaNull = new() { NullValueHandling = NullValueHandling.Ignore };
        private static readonly JsonSerializerSettings sostituisci = new() { ObjectCreationHandling = ObjectCreationHandling.Replace };

        /// <summary>
        /// Builds the server from its arguments (--urls, --seed FILE); the caller runs it.
        /// </summary>
        public static WebApplication Crea(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var seed = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            var a = JsonConvert.DeserializeObject<Archivio>(File.ReadAllText(seed));
            builder.Services.AddSingleton(a);
            var app = builder.Build();
            var semaforo = new SemaphoreSlim(1);
            app.Use(async (ctx, next) =>
            {
                Logger.Log(ctx.Request.Method + " " + ctx.Request.Path + ctx.Request.QueryString);
                await semaforo.WaitAsync();
                try
                {
                    var auth = ctx.Request.Headers.Authorization.ToString().Split(' ', 2);
                    if (ctx.Request.Path.StartsWithSegments("/api/authentication", StringComparison.OrdinalIgnoreCase)
                        || (auth.Length == 2 && auth[0] == a.Schema && a.Token.Contains(auth[1])))
                        await next();
                    else
                        ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                }
                finally
                {
                    semaforo.Release();
                }
            });
            app.MapPost("/api/authentication/{action}", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SignInRequest>(req);
                if (richiesta?.UserName != a.UserName || richiesta.Password != a.Password || richiesta.CompanyKey != a.CompanyKey)
                    return Results.StatusCode(StatusCodes.Status401Unauthorized);
                var token = Guid.NewGuid().ToString("N");
                a.Token.Add(token);
                return Json(new SignInResponse { UserName = a.UserName, TokenInfo = new TokenInfoContract { Token = token, Expire = DateTime.Now.AddDays(1) } });
            });
            app.MapGet("/api/configuration/microservices", () => Json(a.Microservizi));
            MappaClienti(app, a);
            MappaFidelity(app, a);
            MappaPromozioni(app, a);
            MappaVendite(app, a);
            MappaDocumenti(app, a);
            return app;
        }

        private static async Task<T> Corpo<T>(HttpRequest req)
        {
            using var reader = new StreamReader(req.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        private static IResult Json(object contratto)
        {
            return Results.Content(JsonConvert.SerializeObject(contratto), "application/json");
        }

        /// <summary>
        /// A 400 or 404 whose body is the list of ValidationResult the gateway reads.
        /// </summary>
        private static IResult Errore(int stato, string membro, string messaggio)
        {
            var errori = new List<ValidationResult> { new ValidationResult { ErrorCode = stato, MemberName = membro, Message = messaggio, ValidationLevel = "Error" } };
            return Results.Content(JsonConvert.SerializeObject(errori), "application/json", statusCode: stato);
        }

        private static IResult NonTrovato(string membro, object valore)
        {
            return Errore(StatusCodes.Status404NotFound, membro, $"{membro} {valore} non trovato");
        }

        /// <summary>
        /// Copies the values that are not null from one contract onto another, by property name.
        /// </summary>
        private static void Popola(object da, object su)
        {
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(da, senzaNull), su, sostituisci);
        }

        /// <summary>
        /// The matches of the filter's predicates, combined left to right, after skip and take.
        /// </summary>
        private static ContractSearchResponse<T> Cerca<T>(IEnumerable<T> elementi, SearchRequestBase richiesta, FilterContract filtro = null)
        {
            var trovati = elementi.Where(e => Soddisfa(JObject.FromObject(e), filtro?.Predicates ?? new List<Predicate>())).ToList();
            return new ContractSearchResponse<T>
            {
                FilteredResultsCount = trovati.Count,
                Results = trovati.Skip(richiesta.skip ?? 0).Take(richiesta.take ?? trovati.Count).ToList()
            };
        }

        private static bool Soddisfa(JObject elemento, List<Predicate> predicati)
        {
            bool? esito = null;
            foreach (var p in predicati)
            {
                var campo = elemento.GetValue(p.FilterName ?? "", StringComparison.OrdinalIgnoreCase);
                var valore = campo == null || campo.Type == JTokenType.Null ? "" : campo.ToString();
                var primo = p.FilterValues.FirstOrDefault() ?? "";
                var vero = p.Operator switch
                {
                    "Contain" => valore.Contains(primo, StringComparison.OrdinalIgnoreCase),
                    "ContainConcat" => p.FilterValues.All(v => valore.Contains(v, StringComparison.OrdinalIgnoreCase)),
                    "In" => p.FilterValues.Any(v => valore.Equals(v, StringComparison.OrdinalIgnoreCase)),
                    "Equal" => valore.Equals(primo, StringComparison.OrdinalIgnoreCase),
                    _ => false
                };
                esito = esito == null ? vero : p.LogicalOperator == "Or" ? esito.Value || vero : esito.Value && vero;
            }
            return esito ?? true;
        }
    }
}
