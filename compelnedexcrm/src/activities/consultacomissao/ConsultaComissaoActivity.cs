using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using ConsultaComissaoAdapter = global::com.pelnedex.crm.com.pelnedex.crm.adapters.consultacomissao.ConsultaComissaoAdapter;

namespace com.pelnedex.crm.activities.consultacomissao
{
    /// <summary>
    /// The context user's commissions of a month (the current one first; the arrows move a month
    /// back or forward), in all the user's branches: the invoices and instalments with the
    /// commission reached and the one expected, and their totals (ConsultaComissaoAdapter).
    /// </summary>
    [Activity(Label = "ConsultaComissaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaComissaoActivity : CRMActivity
    {
        private TextView ovTXT_ComissaoMesAno => FindViewById<TextView>(Resource.Id.ovTXT_ComissaoMesAno);
        private ListView ovLV_Comissao => FindViewById<ListView>(Resource.Id.ovLV_Comissao);
        private TextView ovTXT_SemComissao => FindViewById<TextView>(Resource.Id.ovTXT_SemComissao);
        private DateTime Mes;

        public ConsultaComissaoActivity() : base(Resource.String.comissao_consulta_titulo, "")
        {
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consultacomissao);
            Mes = new DateTime(Contexto.Instance.DataHoraAtual.Year, Contexto.Instance.DataHoraAtual.Month, 1);
            FindViewById<Button>(Resource.Id.ovBT_ComissaoMesAnterior).Click += async (s, e) => { Mes = Mes.AddMonths(-1); await PreencheLista(); };
            FindViewById<Button>(Resource.Id.ovBT_ComissaoMesProximo).Click += async (s, e) => { Mes = Mes.AddMonths(1); await PreencheLista(); };
            await PreencheLista();
        }

        private async System.Threading.Tasks.Task PreencheLista()
        {
            ovTXT_ComissaoMesAno.Text = Mes.ToString("MMMM - yyyy").ToUpper();
            // Every branch of the user ("todas as filiais").
            var IDsFiliais = (new FilialDAO().GetFiliaisDoUsuarioPerfilWeb(Contexto.Instance.IDUsuario) ?? new List<Filial>()).Select(f => f.IDFilial).ToList();
            var comissoes = await new ContainerConsultaComissaoDAO().GetComissaoByIDUsuarioEIDsFiliaisAsync(Contexto.Instance.IDUsuario, Mes.Year, Mes.Month, IDsFiliais)
                            ?? new List<Comissao>();
            var container = new ContainerConsultaComissao { ListUsuariosComissao = new List<ContainerConsultaComissaoUsuarioFilial>() };
            if (comissoes.Count > 0)
            {
                container.ListUsuariosComissao.Add(new ContainerConsultaComissaoUsuarioFilial
                {
                    Filial = GetString(Resource.String.comissao_consulta_todas_filiais),
                    ListComissao = comissoes,
                    QTDRegistros = comissoes.Count,
                    TotalComissao = comissoes.Sum(c => c.ValorComissao),
                    TotalComissaoPrevista = comissoes.Sum(c => c.ValorPrevistoComissao)
                });
            }
            ovLV_Comissao.Adapter = new ConsultaComissaoAdapter(this, container);
            ovTXT_SemComissao.Visibility = comissoes.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
