/*
 * Shows the details of one visit request in read-only text views. The id arrives as the string
 * extra "ID" and is loaded through SolicitacaoDeVisitaBO. An empty entity stands in when the extra
 * is missing or the lookup returns null, so PreencheTela always has an object to read.
 */
using Android.App;
using Android.OS;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.Widget;
using com.pelnedex.crm.utils;
using System;
using Android.Content;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.activities.solicitacaovisita
{
    [Activity(Label = "SolicitacaoVisitaConsultaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SolicitacaoVisitaConsultaActivity : CRMActivity
    {

        #region Propriedades
        /// <summary>
        /// Stays -1 unless a non-empty "ID" extra is present.
        /// </summary>
        long IDSolicitacaoDeVisita = -1;

        private SolicitacaoDeVisita solicitacaoDeVisita;

        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance; //Acessando o DataRepository responsável pelo acesso ao banco de dados

        #endregion

        #region ViewElements

        private TextView ovTXT_Produtor => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_produtor);
        private TextView ovTXT_Propriedade => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_propriedade);
        private TextView ovTXT_DataCadastro => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_DataCadastro);
        private TextView ovTXT_Telefone => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_telefone);
        private TextView ovTXT_Endereco => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_endereco);
        private TextView ovTXT_DataSolicitada => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_data_solicitada);
        private TextView ovTXT_Observacao => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_observacao);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.solicitacao_visita_lbl_Parceiro);
        private TextView ovTXT_Profissional => FindViewById<TextView>(Resource.Id.solicitacao_visita_txt_profissional);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.layoutEmpty);
        #endregion

        public SolicitacaoVisitaConsultaActivity() : base(Resource.String.solicitacao_visita_title, "", true) { }
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                if (FechandoActivity()) return;

                SetContentView(Resource.Layout.activity_solicitacao_visita_consulta);


                Title = Start.currentActivity.GetString(Resource.String.solicitacao_visita_title);

                // Default object, so PreencheTela never dereferences null even without an "ID"
                // extra.
                solicitacaoDeVisita = new SolicitacaoDeVisita();

                if (!String.IsNullOrEmpty(Intent.GetStringExtra("ID")))
                {
                    // A non-numeric "ID" makes Convert.ToInt64 throw; the catch below shows the
                    // message and the fields stay unfilled.
                    IDSolicitacaoDeVisita = Convert.ToInt64(Intent.GetStringExtra("ID"));
                    solicitacaoDeVisita = new CRM.Regras.regras.SolicitacaoDeVisitaBO().Get(IDSolicitacaoDeVisita);

                    if (solicitacaoDeVisita == null) solicitacaoDeVisita = new SolicitacaoDeVisita();
                }

                PreencheTela();

                // The label is replaced only when the nomenclature lookup for "Parceiro" is
                // non-null, but the text set comes from a second lookup using the produtor
                // resource string.
                if (MobileContext.Instance.getNomenclaturaProdutor("Parceiro") != null)
                {
                    ovLBL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor));
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void PreencheTela()
        {
            UsuarioBO usuarioBO = new UsuarioBO();

            // The professional shown is always the logged-in user, not a field of the request.
            Usuario usuario = usuarioBO.Get(Contexto.Instance.IDUsuario);

            ovTXT_Profissional.Text = usuario.Nome;

            // Request fields are filled only when the id differs from -1; otherwise the listed
            // fields are cleared.
            if (solicitacaoDeVisita.IDSolicitacaoDeVisita != -1)
            {
                ovTXT_Produtor.Text = solicitacaoDeVisita.NomeParceiro;
                ovTXT_Propriedade.Text = solicitacaoDeVisita.DescricaoPropriedade;
                // Custom format: day/month/year, a spaced colon, then 24-hour time. "/" and ":"
                // become the current culture's date and time separators. A null DataCadastro
                // leaves the view empty through the ?. operator.
                ovTXT_DataCadastro.Text = solicitacaoDeVisita.DataCadastro?.ToString("dd/MM/yyyy : HH:mm");
                ovTXT_Telefone.Text = solicitacaoDeVisita.TelefoneContato;
                ovTXT_Endereco.Text = solicitacaoDeVisita.Endereco;

                var horarioInicioTrabalho = configuracaoDAO.GetConfiguracao(DCConfiguracao.HORARIO_INICIO_TRABALHO).valor.ToString();

                // A null desired date clears the view instead of showing a default time.
                if (solicitacaoDeVisita.Datahoradesejada != null)
                {
                    var data = solicitacaoDeVisita.Datahoradesejada.Value.ToString("dd/MM/yyyy : HH:mm");
                    ovTXT_DataSolicitada.Text = data;
                }
                else
                {
                    ovTXT_DataSolicitada.Text = null;
                }

                ovTXT_Observacao.Text = solicitacaoDeVisita.Observacao;
            }
            else
            {
                ovTXT_Produtor.Text = null;
                ovTXT_Propriedade.Text = null;
                ovTXT_DataCadastro.Text = null;
                ovTXT_Endereco.Text = null;
                ovTXT_DataSolicitada.Text = null;
                ovTXT_Observacao.Text = null;
            }
        }
    }
}
