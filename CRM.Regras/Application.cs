using CRM.DAO;
using CRM.DAO.contexto;
using CRM.Regras.utils;
using System.Globalization;

namespace CRM.Regras
{
    /// <summary>
    /// Start-up of the rules: the shared DAO context over the local database.
    /// </summary>
    public static class Application
    {
        private const string CulturaPadrao = "pt-BR";

        /// <summary>
        /// The platform's image helper given at start-up; kept when a later call passes none.
        /// </summary>
        public static IImageUtils ImageUtils { get; private set; }

        /// <summary>
        /// Points the shared DAO context (Smart, i.e. on the device) at the SQLite file in
        /// CaminhoBanco, with the given culture (pt-BR when none is given).
        /// </summary>
        public static void IniciaContextoComumSmart(IContextoUtil ContextoUtil, string CaminhoBanco, string Cultura, IImageUtils ImageUtils)
        {
            Contexto.AssignNewInstance(TipoContexto.Smart, ContextoUtil, CaminhoBanco, GetCultureInfo(Cultura));
            if (ImageUtils != null)
                Application.ImageUtils = ImageUtils;
        }

        /// <summary>
        /// Applies the user's culture (read from the database once the context exists) to the
        /// shared context and to the threads started from now on.
        /// </summary>
        public static void DemaisInicializacoes(string Cultura)
        {
            var CultureInfo = GetCultureInfo(Cultura);
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = CultureInfo;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = CultureInfo;
            var Atual = Contexto.Instance;
            if (Atual != null && !CultureInfo.Equals(Atual.Cultura))
                Contexto.AssignNewInstance(Atual.Tipo, Atual.ContextoUtil, Atual.ConnectionString, CultureInfo);
        }

        private static CultureInfo GetCultureInfo(string Cultura)
        {
            return new CultureInfo(string.IsNullOrWhiteSpace(Cultura) ? CulturaPadrao : Cultura);
        }
    }
}
