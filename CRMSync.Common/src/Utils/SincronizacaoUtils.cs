/*
 * Runs the checks that decide whether a mobile synchronization or login may go ahead: the app
 * package name, the maintenance flag, device registration by MAC address, and the total block
 * date. Each check returns true to allow, or returns false and fills Mensagem. Settings are read
 * by key from ConfiguracaoRepository, and a missing setting generally means allow. The class also
 * builds a diagnostic response header and looks up enum values by their Description attribute.
 */
namespace CRMSync.Common.Utils
{
    using CRM.Entidades.entidades;
    using CRMSync.Common.Extensions;
    using CRMSync.Common.Repository;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Primitives;

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using Drarator.Commom;

    public class SincronizacaoUtils
    {
        /// <summary>
        /// GetTabelaDelecaoDescription matches these members by their Description text. For
        /// example, "estoque" resolves to estoque.
        /// </summary>
        public enum GrupoDelecao
        {
            [Description("description")] _default,
            [Description("itemtabeladepreco")] itemtabeladepreco,
            [Description("estoque")] estoque
        }

        private readonly IRepository<Configuracao> ConfiguracaoRepository;
        private readonly IRepository<SincDispositivo_Usuario> SincDispositivo_UsuarioRepository;
        private readonly IRepository<SincDispositivo_Smarts> SincDispositivo_SmartsRepository;

        public SincronizacaoUtils(
            IRepository<Configuracao> ConfiguracaoRepository,
            IRepository<SincDispositivo_Usuario> SincDispositivo_UsuarioRepository,
            IRepository<SincDispositivo_Smarts> SincDispositivo_SmartsRepository)
        {
            this.ConfiguracaoRepository = ConfiguracaoRepository;
            this.SincDispositivo_UsuarioRepository = SincDispositivo_UsuarioRepository;
            this.SincDispositivo_SmartsRepository = SincDispositivo_SmartsRepository;
        }

        public bool VerificarAplicativoLoja(HttpRequest Request,out string Mensagem)
        {
            Mensagem = string.Empty;
            string packageNameConfiguracao = null;
            // Requests that send no PackageName header are always allowed.
            if (!Request.Headers.TryGetValue("PackageName", out StringValues packageNameRequest))
            {
                return true;
            }

            Request.Headers.TryGetValue("os-type", out StringValues osType);

            var _storePackageName = packageNameRequest.FirstOrDefault();
            var _osType = osType.FirstOrDefault();

            if (!_storePackageName.IsNullOrEmpty())
            {
                // Only the exact value "ios" selects the iOS setting. Any other os-type, including
                // a missing one, uses the Android setting.
                if (_osType == "ios")
                {
                    packageNameConfiguracao = this.ConfiguracaoRepository.GetFirst(c => c.Chave == "IOSAPP_PACKAGENAME")?.Valor;
                }
                else
                {
                    packageNameConfiguracao = this.ConfiguracaoRepository.GetFirst(c => c.Chave == "ANDROIDAPP_PACKAGENAME")?.Valor;
                }
                // When no package name is configured for that platform, any app is accepted.
                if (string.IsNullOrEmpty(packageNameConfiguracao))
                {
                    return true;
                }
                if (_storePackageName != packageNameConfiguracao)
                {
                    // Split always returns at least one element, so LastOrDefault is never null
                    // here. The message shows only the last dot segment of each name, in upper
                    // case; for example, "a.b.vendas" against "a.b.crm" gives "VENDAS" and "CRM".
                    packageNameConfiguracao = packageNameConfiguracao.Split('.').LastOrDefault();
                    _storePackageName = _storePackageName.Split('.').LastOrDefault();
                    Mensagem = TZ.MSG_SINCRONIZACAO_ANDROID_NOMEAPP(_storePackageName.ToUpper(), packageNameConfiguracao.ToUpper());
                    return false;
                }
            }

            return true;
        }

        public bool VerificarManutencao(out string Mensagem) {

            Mensagem = string.Empty;
            // Only the exact value "1" turns maintenance on, and a missing setting counts as "0".
            var Manutencao = (this.ConfiguracaoRepository.GetFirst(c => c.Chave == "MANUTENCAOSINC")?.Valor??"0");
            if ("1".Equals(Manutencao))
            {
                Mensagem = TZ.MSG_SINCRONIZACAO_MANUTENCAO();
                return false;
            }

            return true;
        }

        public bool VerificarCadastroDeDispositivo(HttpRequest Request, Usuario Usuario,out string Mensagem)
        {
            Mensagem = "";
            string SincronizacaoMobile = this.ConfiguracaoRepository.GetFirst(c => c.Chave == "DISPOSITIVOCONEHECIDOSINCRONIZACAOMOBILE")?.Valor??"0";
            // Device checks run only when this setting is exactly "1", and otherwise every device
            // is allowed.
            if (!"1".Equals(SincronizacaoMobile))
            {
                return true;
            }

            // The current local time is captured once, so the user link and the device entries are
            // all checked against the same moment.
            var agora = DateTime.Now;
            // A missing start or end date is replaced by the current time, so that side of the
            // validity window is open. Only the first valid link is used.
            var SincDispositivo_Usuario = this.SincDispositivo_UsuarioRepository.Get(s => s.IDusuario.Equals(Usuario.IDUsuario))?
                    .Where(s => (s.DataInicioVigencia ?? agora) <= agora && (s.DataFimVigencia ?? agora) >= agora)
                    .FirstOrDefault();

            if (SincDispositivo_Usuario == null)
            {
                Mensagem = TZ.MSG_SINCRONIZACAO_APARELHO_NAO_LIBERADO();
                return false;
            }
            // A link that does not restrict synchronization allows the request without any MAC
            // address check.
            if (SincDispositivo_Usuario.RestringeSincronizacao == SincDispositivo_Usuario_SimNao.Nao)
            {
                return true;
            }

            // A missing Adapters header gives a different message from an empty one, so the two
            // cases can be told apart.
            if (!Request.Headers.TryGetValue("Adapters", out StringValues Adapters))
            {
                Mensagem = TZ.MSG_SINCRONIZACAO_APLICATIVO_DESATUALIZADO();
                return false;
            }

            if (string.IsNullOrEmpty(Adapters))
            {
                Mensagem = TZ.MSG_SINCRONIZACAO_APARELHO_NAO_LIBERADO();
                return false;
            }
            
            // Only devices registered under the chosen user link and still inside their validity
            // window are taken into account.
            var ListaSmarts = this.SincDispositivo_SmartsRepository.Get(s => s.IDSincDispositivo_Usuario.Equals(SincDispositivo_Usuario.IDSincDispositivo_Usuario))?
                    .Where(s => s.DataInicioVigencia <= agora && (s.DataFimVigencia ?? agora) >= agora)
                    .ToList();
            if (ListaSmarts == null || ListaSmarts.Count() == 0)
            {
                Mensagem = TZ.MSG_SINCRONIZACAO_APARELHO_NAO_LIBERADO();
                return false;
            }
            // The header is split on ", " exactly. For example, "AA:BB, CC:DD" gives two
            // addresses, and the first one that equals a registered MAC (case-sensitive) allows
            // the request.
            var ListaAdapters = Adapters.ToString().Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (var EnderecoMAC in ListaAdapters)
            {
                if (ListaSmarts.Any(s => s.MAC.Equals(EnderecoMAC)))
                {
                    return true;
                }
            }
            Mensagem = TZ.MSG_SINCRONIZACAO_APARELHO_NAO_LIBERADO();
            return false;

        }

        public void AddRequestHeaders(IHeaderDictionary Header, Usuario Usuario)
        {
            var DadosErroHeader = string.Empty;
            // Builds a value of the form "IDUsuario : 5 | Login : x | Nome : y".
            DadosErroHeader = string.Format("{0} : {1} | ", nameof(Usuario.IDUsuario), Usuario.IDUsuario);
            DadosErroHeader += string.Format("{0} : {1} | ", nameof(Usuario.Login), Usuario.Login);
            DadosErroHeader += $"Nome : {Usuario.Nome}";
            // Add is used instead of the indexer, so calling this twice on the same header
            // dictionary throws on the duplicate key.
            Header.Add("DadosErroHeader", DadosErroHeader);
        }

        /// <summary>
        /// Fields that have a Description attribute match only by that description, and fields
        /// without one match by name. When nothing matches, default(T) is returned, which is the
        /// enum's zero value; for GrupoDelecao that is _default.
        /// </summary>
        public static T GetTabelaDelecaoDescription<T>(String description)
        {
            Type type = typeof(T);
            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }
            foreach (var field in type.GetFields())
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
            }
            return default(T);
        }

        public bool VerificarBloqueioTotal(Usuario Usuario, out string Mensagem)
        {
            Mensagem = string.Empty;
            // Only a Root value equal to decimal 1 skips the block check.
            if (((decimal)1).Equals(Usuario.Root)) {
                return true;
            }

            // The lookup takes two steps. The value of FORMATO_NOMENCLATURA_DIAS is used as the
            // key of a second setting, and that second setting holds the block date.
            var VerificarBloqueioTotal = this.ConfiguracaoRepository.GetFirst(c => c.Chave == "FORMATO_NOMENCLATURA_DIAS");
            if (VerificarBloqueioTotal == null) {
                return true;
            }

            VerificarBloqueioTotal = this.ConfiguracaoRepository.GetFirst(c => c.Chave == VerificarBloqueioTotal.Valor);
            if (VerificarBloqueioTotal == null) {
                return true;
            }

            // DateTime.TryParse uses the current culture. A value that cannot be parsed, like any
            // missing step before it, allows the login.
            if (!DateTime.TryParse(VerificarBloqueioTotal.Valor, out DateTime DataBloqueio)) {
                return true;
            }

            // The login is blocked once the stored date and time is earlier than the current local
            // time.
            if (DataBloqueio < DateTime.Now) {
                Mensagem = TZ.MSG_LOGIN_SISTEMA_BLOQUEADO();
                return false;
            }

            return true;
        }
    }
}
