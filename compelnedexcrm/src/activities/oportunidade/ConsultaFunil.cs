using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using com.pelnedex.crm.adapters.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.funil;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// The opportunity funnel: one tab per stage of the user's first active funnel, each listing
    /// the stage's opportunities of the filtered status (ListFunilAdapter). Extra
    /// "situacaoPerdida" true opens it on the lost ones. Tapping an opportunity opens it in
    /// OportunidadeActivity.
    /// </summary>
    [Activity(Label = "ConsultaFunil", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaFunil : CRMActivity
    {
        /// <summary>
        /// The filter the lists are built with; ListFunilAdapter reads the status from here.
        /// </summary>
        public class Filtros
        {
            public Oportunidade_Funil Funil { get; set; }
            public SituacaoOportunidade Situacao { get; set; } = new SituacaoOportunidade { idSituacaoOportunidade = 0 };
        }

        /// <summary>
        /// An opportunity's box in a stage's list: five text lines, colours and icons.
        /// </summary>
        public class itFunil
        {
            public long idOportunidade { get; set; }
            public long idFunil { get; set; }
            public long idFunilEtapa { get; set; }
            public string txtLinha1 { get; set; }
            public string txtLinha2 { get; set; }
            public string txtLinha3 { get; set; }
            public string txtLinha4 { get; set; }
            public string txtLinha5 { get; set; }
            public Color? cor { get; set; }
            public Color? CorFarol { get; set; }
            public int? possuiMaquinaUsada { get; set; }
            public bool mostrarIconePretencaoCompraFutura { get; set; }
            public bool possuiPVPedido { get; set; }
            public List<itIconeServico> iconesServicos { get; set; }
        }

        public class itIconeServico
        {
            public string icone { get; set; }
        }

        public static Filtros _Filtros = new Filtros();

        private Android.Support.V4.View.ViewPager viewPager;
        private FunilAdapter funilAdapter;

        public ConsultaFunil() : base(Resource.String.titleConsultaOportunidades, "", true, false)
        {
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_oportunidade_paginas);

            // Lost opportunities are status 2; without the extra the open ones (0) are listed.
            _Filtros.Situacao = new SituacaoOportunidade
            {
                idSituacaoOportunidade = Intent.GetBooleanExtra("situacaoPerdida", false) ? 2 : 0
            };

            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            viewPager = FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.ovVP_Oportunidade);
            viewPager.AddOnPageChangeListener(new ViewPageListenerForActionBar(ActionBar));

            try
            {
                await PreencheFunil();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // An opportunity may have changed stage or status: the lists are built again.
            await PreencheFunil();
        }

        /// <summary>
        /// Builds one page and tab per stage of the filtered funnel.
        /// </summary>
        private async Task PreencheFunil()
        {
            var funis = await FunilRepository.Instance.findFunisAtivosSeletorOportunidadeAsync(MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial());
            if (_Filtros.Funil == null || !funis.Any(x => x.IDOportunidade_Funil == _Filtros.Funil.IDOportunidade_Funil))
                _Filtros.Funil = funis.FirstOrDefault();

            ActionBar.RemoveAllTabs();
            funilAdapter = new FunilAdapter(SupportFragmentManager);

            if (_Filtros.Funil == null)
            {
                viewPager.Adapter = funilAdapter;
                DroidUtils.MostraMensagem(GetString(Resource.String.selecionaUmFunil));
                return;
            }

            Title = _Filtros.Funil.Nome;

            var etapas = (await FunilRepository.Instance.findEtapaAsync(_Filtros.Funil.IDOportunidade_Funil)).OrderBy(x => x.Ordem).ToList();
            // -1 switches the id filter off.
            var oportunidades = await OportunidadeRepository.Instance.GetOportunidadesSync(_Filtros.Funil.IDOportunidade_Funil, _Filtros.Situacao.idSituacaoOportunidade, -1) ?? new List<Oportunidade>();

            foreach (var etapa in etapas)
            {
                var itens = oportunidades.Where(x => x.IDOportunidade_Funil_Etapa == etapa.IDOportunidade_Funil_Etapa)
                    .Select(x => CriaItem(x, etapa))
                    .ToList();

                funilAdapter.AddFragmentView(itens, this);
            }

            viewPager.Adapter = funilAdapter;
            viewPager.OffscreenPageLimit = Math.Max(1, etapas.Count);

            foreach (var etapa in etapas)
            {
                ActionBar.AddTab(viewPager.GetOportunidadeViewPageTab(ActionBar, etapa.Nome));
            }
        }

        /// <summary>
        /// The box of one opportunity: partner, value, contact, location and expected close date;
        /// the stage's traffic-light colour and the icons of its pending services.
        /// </summary>
        private itFunil CriaItem(Oportunidade oportunidade, Oportunidade_Funil_Etapa etapa)
        {
            return new itFunil
            {
                idOportunidade = oportunidade.IDOportunidade,
                idFunil = oportunidade.IDOportunidade_Funil,
                idFunilEtapa = oportunidade.IDOportunidade_Funil_Etapa,
                txtLinha1 = oportunidade.NomeParceiro,
                txtLinha2 = oportunidade.Valor?.ToString(),
                txtLinha3 = oportunidade.NomeContato,
                txtLinha4 = oportunidade.NomeLocal,
                txtLinha5 = oportunidade.DataFechamentoEsperada?.ToString(),
                CorFarol = string.IsNullOrEmpty(etapa.CorFarol) ? (Color?)null : Color.ParseColor(etapa.CorFarol),
                possuiMaquinaUsada = oportunidade.PossuiMaquinaUsada ? 1 : 0,
                iconesServicos = OportunidadeRepository.Instance.GetIconesServicos(oportunidade.IDOportunidade)
                    .Select(x => new itIconeServico { icone = x })
                    .ToList()
            };
        }

        /// <summary>
        /// Opens the tapped opportunity; OportunidadeActivity reloads it by its id.
        /// </summary>
        public void AbreOportunidade(itFunil item)
        {
            // The screen's first fill-in reads a site, contact or reseller id of 0 as none (before
            // it reloads the stored opportunity), so the ids it has not loaded yet go as 0.
            OportunidadeActivity.oportunidade = new Oportunidade
            {
                IDOportunidade = item.idOportunidade,
                IDOportunidade_Funil = item.idFunil,
                IDOportunidade_Funil_Etapa = item.idFunilEtapa,
                IDLocal = 0,
                IDContato = 0,
                IDRevenda = 0
            };

            var intent = new Intent(this, typeof(OportunidadeActivity));
            intent.PutExtra("newOportunidade", false);
            StartActivityForResult(intent, 0);
        }
    }
}
