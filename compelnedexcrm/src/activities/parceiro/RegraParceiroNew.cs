using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// The partner being edited in the new model (CRM.Entidades), for the partner screens that
    /// work on it (guarantors, income, DAP). The partner screen clears it when it loads a partner
    /// and rebuilds it from the old-model partner it loaded; its lists are loaded by the screens
    /// that show them.
    /// </summary>
    public static class RegraParceiroNew
    {
        public static Parceiro Parceiro { get; set; } = new Parceiro();

        public static void Limpar()
        {
            Parceiro = new Parceiro();
        }

        /// <summary>
        /// Copies the old-model partner's id, name, code and default site into
        /// Parceiro; a null partner leaves it as it is.
        /// </summary>
        public static void ConvertParceiroOldToParceiroNew(global::com.pelnedex.crm.domain.parceiro.Parceiro parceiroAntigo)
        {
            if (parceiroAntigo == null)
                return;

            Parceiro.IDParceiro = parceiroAntigo.idParceiro;
            Parceiro.nome = parceiroAntigo.nome;
            Parceiro.Codigo = parceiroAntigo.codigo;
            Parceiro.idLocalPadrao = parceiroAntigo.idLocalPadrao;
        }
    }
}
