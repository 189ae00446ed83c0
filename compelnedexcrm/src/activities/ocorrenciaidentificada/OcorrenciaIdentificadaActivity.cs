using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.domain.niveldecomprometimento;
using com.pelnedex.crm.domain.ocorrenciadegenerativa;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.tipoocorrencia;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.ocorrenciaidentificada
{
    /// <summary>
    /// One occurrence (pest, disease, damage) identified in the visit being edited
    /// (RegraAtendimento.atendimento): the one of the "idOcorrenciaIdentificada" extra, or a new
    /// one for the visit's partner when the extra is missing or -1. Season, property, kind,
    /// occurrence and level are picked from their lists; saving writes it through
    /// OcorrenciaIdentificadaRepository and closes the screen with Result.Ok.
    /// </summary>
    [Activity(Label = "OcorrenciaIdentificadaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class OcorrenciaIdentificadaActivity : CRMActivity
    {
        EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaSafra);
        EditText ovTXT_Propriedade => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaPropriedade);
        EditText ovTXT_Tipo => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaTipo);
        EditText ovTXT_Degenerativa => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaDegenerativa);
        EditText ovTXT_Nivel => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaNivel);
        EditText ovTXT_Perda => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaPerda);
        EditText ovTXT_Produtividade => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaProdutividade);
        EditText ovTXT_Especificacao => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaEspecificacao);
        EditText ovTXT_Recomendacoes => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaRecomendacoes);
        CheckBox ovCB_NecessitaControle => FindViewById<CheckBox>(Resource.Id.ovCB_OcorrenciaNecessitaControle);
        Button ovBTN_Salvar => FindViewById<Button>(Resource.Id.ovBTN_OcorrenciaSalvar);

        OcorrenciaIdentificada ocorrencia;
        long? idTipoOcorrencia;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ocorrencia_identificada);
            Title = GetString(Resource.String.ocorrencia_titulo);

            long idOcorrencia = Intent.GetLongExtra("idOcorrenciaIdentificada", -1);
            ocorrencia = idOcorrencia != -1 ? OcorrenciaIdentificadaRepository.Instance.findOcorrenciaIdentificada(idOcorrencia) : null;
            if (ocorrencia == null)
                ocorrencia = new OcorrenciaIdentificada { idOcorrenciaIdentificada = -1, idAtendimento = RegraAtendimento.atendimento?.idAtendimento };
            idTipoOcorrencia = ocorrencia.idTipoOcorrencia;

            PreencheCampos();

            ovTXT_Safra.Click += (s, e) =>
            {
                var safras = SafraRepository.Instance.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial());
                abreSeletorPopup(GetString(Resource.String.ocorrencia_safra), safras, ovTXT_Safra, (s1, e1) =>
                {
                    var safra = safras[e1.Position];
                    ocorrencia.idSafra = safra.idSafra;
                    ovTXT_Safra.Text = safra.ToString();
                });
            };
            ovTXT_Propriedade.Click += (s, e) =>
            {
                var idParceiro = RegraAtendimento.atendimento?.idParceiro ?? 0;
                var propriedades = PropriedadeRepository.Instance.findPropriedadesDoParceiro(idParceiro);
                abreSeletorPopup(GetString(Resource.String.ocorrencia_propriedade), propriedades, ovTXT_Propriedade, (s1, e1) =>
                {
                    var propriedade = propriedades[e1.Position];
                    ocorrencia.idPropriedade = propriedade.idPropriedade;
                    ocorrencia.idVinculoImobiliario = propriedade.vi_idVinculoImobiliario;
                    ovTXT_Propriedade.Text = propriedade.ToString();
                });
            };
            ovTXT_Tipo.Click += (s, e) =>
            {
                var tipos = OcorrenciaIdentificadaRepository.Instance.findTipoOcorrencia();
                abreSeletorPopup(GetString(Resource.String.ocorrencia_tipo), tipos, ovTXT_Tipo, (s1, e1) =>
                {
                    var tipo = tipos[e1.Position];
                    // Another kind clears the occurrence picked for the previous one.
                    if (idTipoOcorrencia != tipo.idTipoOcorrencia)
                    {
                        ocorrencia.idOcorrenciaDegenerativa = 0;
                        ovTXT_Degenerativa.Text = string.Empty;
                    }
                    idTipoOcorrencia = tipo.idTipoOcorrencia;
                    ocorrencia.idTipoOcorrencia = tipo.idTipoOcorrencia;
                    ovTXT_Tipo.Text = tipo.ToString();
                });
            };
            ovTXT_Degenerativa.Click += (s, e) =>
            {
                if (!idTipoOcorrencia.HasValue)
                    return;
                var ocorrencias = OcorrenciaIdentificadaRepository.Instance.findOcorrenciaPorTipo(idTipoOcorrencia.Value);
                abreSeletorPopup(GetString(Resource.String.ocorrencia_degenerativa), ocorrencias, ovTXT_Degenerativa, (s1, e1) =>
                {
                    var degenerativa = ocorrencias[e1.Position];
                    ocorrencia.idOcorrenciaDegenerativa = degenerativa.idOcorrenciaDegenerativa;
                    ovTXT_Degenerativa.Text = degenerativa.ToString();
                });
            };
            ovTXT_Nivel.Click += (s, e) =>
            {
                var niveis = OcorrenciaIdentificadaRepository.Instance.findNivelComprometimento();
                abreSeletorPopup(GetString(Resource.String.ocorrencia_nivel_comprometimento), niveis, ovTXT_Nivel, (s1, e1) =>
                {
                    var nivel = niveis[e1.Position];
                    ocorrencia.idNivelDeComprometimento = nivel.idNivelDeComprometimento;
                    ovTXT_Nivel.Text = nivel.ToString();
                });
            };
            ovBTN_Salvar.Click += (s, e) => Salvar();
        }

        void PreencheCampos()
        {
            ovTXT_Safra.Text = ocorrencia.safra_descricao;
            ovTXT_Propriedade.Text = ocorrencia.propriedade_descricao;
            ovTXT_Tipo.Text = ocorrencia.tipoOcorrencia_descricao;
            ovTXT_Degenerativa.Text = ocorrencia.ocorrenciaDegenerativa_descricao;
            ovTXT_Nivel.Text = ocorrencia.nivelComprometimento_descricao;
            ovTXT_Perda.Text = ocorrencia.percentualDePerda?.ToString();
            ovTXT_Produtividade.Text = ocorrencia.produtividadePrevista?.ToString();
            ovTXT_Especificacao.Text = ocorrencia.especificacao;
            ovTXT_Recomendacoes.Text = ocorrencia.recomendacoesTecnicas;
            ovCB_NecessitaControle.Checked = ocorrencia.necessitaControle;
        }

        /// <summary>
        /// Season, occurrence and loss are required; a blocked occurrence is only shown.
        /// </summary>
        void Salvar()
        {
            if (ocorrencia.bloqueado)
            {
                Finish();
                return;
            }

            decimal perda;
            if (ocorrencia.idSafra <= 0 || ocorrencia.idOcorrenciaDegenerativa <= 0 || !decimal.TryParse(ovTXT_Perda.Text, out perda))
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.ocorrencia_obrigatorios));
                return;
            }

            decimal produtividade;
            ocorrencia.percentualDePerda = perda;
            ocorrencia.produtividadePrevista = decimal.TryParse(ovTXT_Produtividade.Text, out produtividade) ? produtividade : (decimal?)null;
            ocorrencia.especificacao = ovTXT_Especificacao.Text;
            ocorrencia.recomendacoesTecnicas = ovTXT_Recomendacoes.Text;
            ocorrencia.necessitaControle = ovCB_NecessitaControle.Checked;
            ocorrencia.idAtendimento = ocorrencia.idAtendimento ?? RegraAtendimento.atendimento?.idAtendimento;

            if (OcorrenciaIdentificadaRepository.Instance.Salvar(ocorrencia))
            {
                DCStatics.salvouRegistro = true;
                DroidUtils.MostraMensagem(GetString(Resource.String.ocorrencia_salva));
                SetResult(Result.Ok);
                Finish();
            }
        }
    }
}
