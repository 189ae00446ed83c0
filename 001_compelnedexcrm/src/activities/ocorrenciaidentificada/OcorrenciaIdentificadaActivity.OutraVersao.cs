// Second copy of OcorrenciaIdentificadaActivity (written on h-app-q beside h-app-a's); the one built is OcorrenciaIdentificadaActivity.cs.
#if OCORRENCIAIDENTIFICADAACTIVITY_OUTRA_VERSAO
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.domain.niveldecomprometimento;
using com.pelnedex.crm.domain.ocorrenciadegenerativa;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.tipoocorrencia;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.ocorrenciaidentificada
{
    /// <summary>
    /// An occurrence identified on the producer of the visit being edited
    /// (RegraAtendimento.atendimento): the season and property it was found on, the occurrence
    /// (chosen by its type), the commitment level, the loss percentage, the specification, the
    /// technical recommendations and whether it needs control. Opened with
    /// "idOcorrenciaIdentificada" to edit one (-1 or absent: a new one in the visit); saving or
    /// deleting closes the screen with Ok.
    /// </summary>
    [Activity(Label = "OcorrenciaIdentificadaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class OcorrenciaIdentificadaActivity : CRMActivity
    {
        private Spinner ovSP_Safra => FindViewById<Spinner>(Resource.Id.ovSP_Safra);
        private Spinner ovSP_Propriedade => FindViewById<Spinner>(Resource.Id.ovSP_Propriedade);
        private Spinner ovSP_TipoOcorrencia => FindViewById<Spinner>(Resource.Id.ovSP_TipoOcorrencia);
        private Spinner ovSP_Ocorrencia => FindViewById<Spinner>(Resource.Id.ovSP_Ocorrencia);
        private Spinner ovSP_NivelComprometimento => FindViewById<Spinner>(Resource.Id.ovSP_NivelComprometimento);
        private EditText ovTXT_PercentualPerda => FindViewById<EditText>(Resource.Id.ovTXT_PercentualPerda);
        private EditText ovTXT_Especificacao => FindViewById<EditText>(Resource.Id.ovTXT_Especificacao);
        private EditText ovTXT_Recomendacoes => FindViewById<EditText>(Resource.Id.ovTXT_Recomendacoes);
        private CheckBox ovCB_NecessitaControle => FindViewById<CheckBox>(Resource.Id.ovCB_NecessitaControle);

        private OcorrenciaIdentificadaRepository repositorio = OcorrenciaIdentificadaRepository.Instance;
        private OcorrenciaIdentificada ocorrencia;
        private List<Safra> safras = new List<Safra>();
        private List<VinculoImobiliario> propriedades = new List<VinculoImobiliario>();
        private List<TipoOcorrencia> tipos = new List<TipoOcorrencia>();
        private List<OcorrenciaDegenerativa> ocorrenciasDoTipo = new List<OcorrenciaDegenerativa>();
        private List<NivelDeComprometimento> niveis = new List<NivelDeComprometimento>();

        public OcorrenciaIdentificadaActivity() : base(Resource.String.ocorrenciaidentificada_titulo, "")
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ocorrencia_identificada);

            long idOcorrencia = Intent.GetLongExtra("idOcorrenciaIdentificada", -1);
            ocorrencia = idOcorrencia > 0 ? repositorio.findOcorrenciaIdentificada(idOcorrencia) : null;
            if (ocorrencia == null)
            {
                ocorrencia = new OcorrenciaIdentificada
                {
                    idOcorrenciaIdentificada = -1,
                    idAtendimento = RegraAtendimento.atendimento?.idAtendimento
                };
            }

            long idParceiro = RegraAtendimento.atendimento?.idParceiro ?? 0;
            safras = SafraRepository.Instance.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), null, false, true) ?? new List<Safra>();
            propriedades = VinculoImobiliarioRepository.Instance.FindPropriedadesParceiroAssistenciaTecnica(idParceiro) ?? new List<VinculoImobiliario>();
            tipos = repositorio.findTipoOcorrencia() ?? new List<TipoOcorrencia>();
            niveis = repositorio.findNivelComprometimento() ?? new List<NivelDeComprometimento>();

            Preenche(ovSP_Safra, safras.Select(s => s.descricao), safras.FindIndex(s => s.idSafra == ocorrencia.idSafra));
            Preenche(ovSP_Propriedade, propriedades.Select(p => p.local_descricao), propriedades.FindIndex(p => p.idVinculoImobiliario == ocorrencia.idVinculoImobiliario));
            Preenche(ovSP_TipoOcorrencia, tipos.Select(t => t.descricao), tipos.FindIndex(t => t.idTipoOcorrencia == ocorrencia.idTipoOcorrencia));
            Preenche(ovSP_NivelComprometimento, niveis.Select(n => n.descricao), niveis.FindIndex(n => n.idNivelDeComprometimento == ocorrencia.idNivelDeComprometimento));
            PreencheOcorrenciasDoTipo();
            ovSP_TipoOcorrencia.ItemSelected += (s, e) => PreencheOcorrenciasDoTipo();

            ovTXT_PercentualPerda.Text = ocorrencia.percentualDePerda?.ToString("N2") ?? string.Empty;
            ovTXT_Especificacao.Text = ocorrencia.especificacao;
            ovTXT_Recomendacoes.Text = ocorrencia.recomendacoesTecnicas;
            ovCB_NecessitaControle.Checked = ocorrencia.necessitaControle;
        }

        private void Preenche(Spinner spinner, IEnumerable<string> itens, int selecionado)
        {
            spinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, itens.Select(i => i ?? string.Empty).ToList());
            if (selecionado >= 0)
                spinner.SetSelection(selecionado);
        }

        /// <summary>
        /// The occurrences of the chosen type; the stored occurrence stays chosen when it is among
        /// them.
        /// </summary>
        private void PreencheOcorrenciasDoTipo()
        {
            int posicaoTipo = ovSP_TipoOcorrencia.SelectedItemPosition;
            ocorrenciasDoTipo = posicaoTipo >= 0 && posicaoTipo < tipos.Count
                ? repositorio.findOcorrenciaPorTipo(tipos[posicaoTipo].idTipoOcorrencia) ?? new List<OcorrenciaDegenerativa>()
                : new List<OcorrenciaDegenerativa>();
            Preenche(ovSP_Ocorrencia, ocorrenciasDoTipo.Select(o => o.descricao), ocorrenciasDoTipo.FindIndex(o => o.idOcorrenciaDegenerativa == ocorrencia.idOcorrenciaDegenerativa));
        }

        private static T Selecionado<T>(Spinner spinner, List<T> lista) where T : class
        {
            int posicao = spinner.SelectedItemPosition;
            return posicao >= 0 && posicao < lista.Count ? lista[posicao] : null;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.SalvarExcluir, menu);
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(true);
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(ocorrencia.idOcorrenciaIdentificada > 0);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_salvar:
                    if (Salvar())
                    {
                        DCStatics.salvouRegistro = true;
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
                case Resource.Id.menu_excluir:
                    this.abreConfirmacao(Resource.String.dialog_msg_atencao, Resource.String.deseja_excluir, (s1, e1) =>
                    {
                        if (repositorio.Excluir(ocorrencia.idOcorrenciaIdentificada))
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    }, (s1, e1) => { });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private bool Salvar()
        {
            var safra = Selecionado(ovSP_Safra, safras);
            var propriedade = Selecionado(ovSP_Propriedade, propriedades);
            var ocorrenciaDegenerativa = Selecionado(ovSP_Ocorrencia, ocorrenciasDoTipo);
            if (safra == null || propriedade == null || ocorrenciaDegenerativa == null)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.ocorrenciaidentificada_informe_safra_ocorrencia));
                return false;
            }

            decimal percentualPerda;
            decimal.TryParse(ovTXT_PercentualPerda.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out percentualPerda);

            ocorrencia.idSafra = safra.idSafra;
            ocorrencia.idVinculoImobiliario = propriedade.idVinculoImobiliario;
            ocorrencia.idPropriedade = propriedade.idPropriedade;
            ocorrencia.idTipoOcorrencia = Selecionado(ovSP_TipoOcorrencia, tipos)?.idTipoOcorrencia;
            ocorrencia.idOcorrenciaDegenerativa = ocorrenciaDegenerativa.idOcorrenciaDegenerativa;
            ocorrencia.idNivelDeComprometimento = Selecionado(ovSP_NivelComprometimento, niveis)?.idNivelDeComprometimento;
            ocorrencia.percentualDePerda = percentualPerda;
            ocorrencia.especificacao = ovTXT_Especificacao.Text;
            ocorrencia.recomendacoesTecnicas = ovTXT_Recomendacoes.Text;
            ocorrencia.necessitaControle = ovCB_NecessitaControle.Checked;

            if (!repositorio.Salvar(ocorrencia))
                return false;
            DroidUtils.MostraMensagem(GetString(Resource.String.ocorrenciaidentificada_salva));
            return true;
        }
    }
}
#endif
