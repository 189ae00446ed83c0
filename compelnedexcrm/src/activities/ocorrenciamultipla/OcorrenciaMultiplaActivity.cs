using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.ocorrenciamultipla;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.ocorrenciamultipla
{
    /// <summary>
    /// One occurrence recorded at once for many growers' plantings of the season of the "idSafra"
    /// extra (as the multiple harvest does for harvests): the plantings are listed with
    /// OcorrenciaMultiplaAdapter, a tap ticks or unticks one, and saving writes the kind,
    /// occurrence and loss chosen as an identified occurrence of each ticked planting, tied to
    /// the visit being edited.
    /// </summary>
    [Activity(Label = "OcorrenciaMultiplaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class OcorrenciaMultiplaActivity : CRMActivity
    {
        EditText ovTXT_Tipo => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaMultiplaTipo);
        EditText ovTXT_Degenerativa => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaMultiplaDegenerativa);
        EditText ovTXT_Perda => FindViewById<EditText>(Resource.Id.ovTXT_OcorrenciaMultiplaPerda);
        ListView ovLV_Plantios => FindViewById<ListView>(Resource.Id.ovLV_OcorrenciaMultipla);
        Button ovBTN_Salvar => FindViewById<Button>(Resource.Id.ovBTN_OcorrenciaMultiplaSalvar);

        List<PlantioColheita> plantios = new List<PlantioColheita>();
        OcorrenciaMultiplaAdapter adapter;
        long idSafra;
        long? idTipoOcorrencia;
        long idOcorrenciaDegenerativa;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ocorrencia_multipla);
            Title = GetString(Resource.String.ocorrencia_multipla_titulo);

            long.TryParse(Intent.GetStringExtra("idSafra"), out idSafra);
            plantios = PlantioColheitaRepository.Instance.findPlantioPorSafraParaOcorrenciaMultipla(idSafra);
            adapter = new OcorrenciaMultiplaAdapter(this, plantios);
            ovLV_Plantios.Adapter = adapter;
            ovLV_Plantios.ItemClick += (s, e) =>
            {
                plantios[e.Position].check = !plantios[e.Position].check;
                adapter.NotifyDataSetChanged();
            };

            ovTXT_Tipo.Click += (s, e) =>
            {
                var tipos = OcorrenciaIdentificadaRepository.Instance.findTipoOcorrencia();
                abreSeletorPopup(GetString(Resource.String.ocorrencia_tipo), tipos, ovTXT_Tipo, (s1, e1) =>
                {
                    var tipo = tipos[e1.Position];
                    if (idTipoOcorrencia != tipo.idTipoOcorrencia)
                    {
                        idOcorrenciaDegenerativa = 0;
                        ovTXT_Degenerativa.Text = string.Empty;
                    }
                    idTipoOcorrencia = tipo.idTipoOcorrencia;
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
                    idOcorrenciaDegenerativa = ocorrencias[e1.Position].idOcorrenciaDegenerativa;
                    ovTXT_Degenerativa.Text = ocorrencias[e1.Position].ToString();
                });
            };
            ovBTN_Salvar.Click += (s, e) => Salvar();
        }

        void Salvar()
        {
            decimal perda;
            if (idOcorrenciaDegenerativa <= 0 || !decimal.TryParse(ovTXT_Perda.Text, out perda))
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.ocorrencia_obrigatorios));
                return;
            }
            var marcados = plantios.Where(x => x.check).ToList();
            if (marcados.Count == 0)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.ocorrencia_multipla_nenhum));
                return;
            }

            int salvas = 0;
            foreach (var plantio in marcados)
            {
                var ocorrencia = new OcorrenciaIdentificada
                {
                    idOcorrenciaIdentificada = -1,
                    idSafra = plantio.idSafra,
                    idPropriedade = plantio.idPropriedade,
                    idVinculoImobiliario = plantio.idVinculoImobiliario,
                    idAtendimento = RegraAtendimento.atendimento?.idAtendimento,
                    idTipoOcorrencia = idTipoOcorrencia,
                    idOcorrenciaDegenerativa = idOcorrenciaDegenerativa,
                    percentualDePerda = perda,
                    IDTalhaoFisico = plantio.IDTalhaoFisico
                };
                if (OcorrenciaIdentificadaRepository.Instance.Salvar(ocorrencia))
                    salvas++;
            }

            DCStatics.salvouRegistro = salvas > 0;
            DroidUtils.MostraMensagem(string.Format(GetString(Resource.String.ocorrencia_multipla_salva), salvas));
            SetResult(Result.Ok);
            Finish();
        }
    }
}
