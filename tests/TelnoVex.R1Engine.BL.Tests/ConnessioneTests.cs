/*
 * Checks sign-in and token handling of the gateway against the fixture's server, whose Archivio
 * keeps the issued tokens in Token, so tests count sign-ins by its size. The shared Gateway is
 * already initialized. J2 and J3 create fresh gateways with NuovoGateway and drive them by
 * reflection through Ambiente.Chiama, passing Init the URL, credentials, company key, schema, the
 * signin string and the database.
 */
using System.Net;
using System.Security.Authentication;
using TelnoVex.R1Engine.BL;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.Enums;

namespace TelnoVex.R1Engine.BL.Tests
{
    [Collection("R1Engine")]
    public class ConnessioneTests
    {
        private readonly Ambiente amb;

        public ConnessioneTests(Ambiente amb)
        {
            this.amb = amb;
        }

        [Fact]
        public void J1_InitDalleImpostazioniDelNegozio_AccedeECaricaIMicroservizi()
        {
            Assert.True(R1EngineGatewayAPI.Initialized);
            Assert.True(R1EngineGatewayAPI.R1engineON);
            // The token in use must be one the server issued.
            Assert.Contains(amb.Gateway.GetAuthToken(), amb.Archivio.Token);
            Assert.True(amb.Gateway.HasMicroservice(MicroserviceEnum.CRM));
        }

        [Fact]
        public void J2_InitConValoriEspliciti_LaPrimaRichiestaAccedeConIlRetrySu401()
        {
            var gateway = Ambiente.NuovoGateway();
            var accessi = amb.Archivio.Token.Count;
            // Init signs in once, adding exactly one token.
            Ambiente.Chiama(gateway, "Init", amb.Url, amb.Archivio.UserName, amb.Archivio.Password, amb.Archivio.CompanyKey, amb.Archivio.Schema, "signin", amb.Database);
            Assert.Equal(accessi + 1, amb.Archivio.Token.Count);
            // Reflection needs the enum type as the gateway's own assembly defines it, so the CRM
            // value is rebuilt from that type by its full name.
            var crm = Enum.ToObject(gateway.GetType().Assembly.GetType(typeof(MicroserviceEnum).FullName), (int)MicroserviceEnum.CRM);
            Assert.True((bool)Ambiente.Chiama(gateway, "HasMicroservice", crm));
            Assert.Contains((string)Ambiente.Chiama(gateway, "GetAuthToken"), amb.Archivio.Token);
            // The calls after Init reuse the token, so the count stays unchanged.
            Assert.Equal(accessi + 1, amb.Archivio.Token.Count);
        }

        [Fact]
        public void J3_AccessoEToken_UnAccessoRifiutatoDaFalseEAuthenticationException()
        {
            Assert.True(amb.Gateway.AuthenticationSignin());
            Assert.Contains(amb.Gateway.GetAuthToken(), amb.Archivio.Token);

            var rifiutato = Ambiente.NuovoGateway();
            Ambiente.Chiama(rifiutato, "Init", amb.Url, amb.Archivio.UserName, "sbagliata", amb.Archivio.CompanyKey, amb.Archivio.Schema, "signin", amb.Database);
            // A wrong password makes sign-in return false, and asking for a token then throws
            // AuthenticationException.
            Assert.False((bool)Ambiente.Chiama(rifiutato, "AuthenticationSignin"));
            Assert.Throws<AuthenticationException>(() => Ambiente.Chiama(rifiutato, "GetAuthToken"));
        }

        [Fact]
        public void J4_HasMicroservice_RispondeSecondoIlServer()
        {
            Assert.True(amb.Gateway.HasMicroservice(MicroserviceEnum.CRM));
            // Reward is expected to be missing from the server's microservices.
            Assert.False(amb.Gateway.HasMicroservice(MicroserviceEnum.Reward));
        }

        [Fact]
        public void J5_VerbiRest_ErroriAlChiamanteERetryDopo401()
        {
            var carta = new FidelityClienteContract { CodFidelity = "FIDJ05", ClusterId = 1 };
            Assert.True(amb.Gateway.Post<ContractResult<FidelityClienteContract>, FidelityClienteContract, FidelityClienteContract>(carta, "/api/Fidelity").httpResult);
            // Posting the same card code again gives 400 with one validation result naming
            // CodFidelity.
            var doppia = amb.Gateway.Post<ContractResult<FidelityClienteContract>, FidelityClienteContract, FidelityClienteContract>(carta, "/api/Fidelity");
            Assert.Equal(HttpStatusCode.BadRequest, doppia.StatusCode);
            Assert.Equal("CodFidelity", Assert.Single(doppia.ValidationResults).MemberName);

            // Smarking a movement id that does not exist gives 404 with one validation result.
            var assente = amb.Gateway.Post<ContractResult<object>, object>("/api/movimenti/smarca/999999");
            Assert.Equal(HttpStatusCode.NotFound, assente.StatusCode);
            Assert.Single(assente.ValidationResults);

            // The server forgets every token: the next call gets a 401, signs in again and retries.
            amb.Archivio.Token.Clear();
            // Typed as object, the raw result is the response text, which holds the card code; the
            // single token left shows exactly one new sign-in.
            var grezzo = amb.Gateway.Get<ContractResult<object>>("/api/fidelity/bycode/FIDJ05");
            Assert.Contains("FIDJ05", (string)grezzo.contract);
            Assert.Single(amb.Archivio.Token);
        }
    }
}
