/*
 * Shows, for one dairy herd inspection and one month, the MS, PB and NDT the herd needs against
 * what its diet products supply, plus a list of those products. OnCreate reads the inspection id,
 * year and month from the Intent, sets the layout and then calls PreencheTela. PreencheTela reads
 * everything through the singleton repositories, computes the totals and fills the text views and
 * the list adapter. It uses no state besides the three fields set in OnCreate, so OnActivityResult
 * reruns it to refresh the screen after a started activity returns.
 */
using Android.App;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// With these configuration changes declared, rotating the device or toggling the keyboard
    /// keeps the running instance instead of recreating it, so OnCreate and its PreencheTela pass
    /// are not repeated.
    /// </summary>
    [Activity(Label = "ResumoDietaMesActivity", ConfigurationChanges = (ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class ResumoDietaMesActivity : CRMActivity
    {
        /// <summary>
        /// Set only from the Intent in OnCreate; PreencheTela reads it with .Value throughout, so
        /// it must be non-null before PreencheTela runs or an InvalidOperationException is raised.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro = null;
        /// <summary>
        /// Parsed from a string extra; Convert.ToInt32 turns a missing (null) extra into 0.
        /// </summary>
        private int Ano;
        /// <summary>
        /// Calendar month 1 to 12, derived in OnCreate from a month-name string resource id; it
        /// keeps its previous value (0 at first) when the id matches none of the twelve cases.
        /// </summary>
        private int Mes;


        /// <summary>
        /// Each repository property returns the shared Instance on every access; nothing is cached
        /// in the activity.
        /// </summary>
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO { get { return VistoriaRebanhoLeiteiroRepository.Instance; } }
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO { get { return RebanhoLeiteiroRepository.Instance; } }
        private ConsumoRebanhoLeiteiroRepository consumoRebanhoLeiteiroDAO { get { return ConsumoRebanhoLeiteiroRepository.Instance; } }
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO { get { return DietaRebanhoLeiteiroRepository.Instance; } }
        private PastagemProdutoRepository pastagemProdutoDAO { get { return PastagemProdutoRepository.Instance; } }

        /// <summary>
        /// The view properties call FindViewById on every access, so they return null before
        /// SetContentView has run in OnCreate.
        /// </summary>
        ListView ovLV_ResumoDietaMes { get { return FindViewById<ListView>(Resource.Id.ovLV_ResumoDietaMes); } }
        LinearLayout ovLL_Vazio { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio); } }
        TextView ovTXT_NecessidadeMS { get { return FindViewById<TextView>(Resource.Id.ovTXT_NecessidadeMS); } }
        TextView ovTXT_NecessidadePB { get { return FindViewById<TextView>(Resource.Id.ovTXT_NecessidadePB); } }
        TextView ovTXT_NecessidadeNDT { get { return FindViewById<TextView>(Resource.Id.ovTXT_NecessidadeNDT); } }
        TextView ovTXT_DietaMS { get { return FindViewById<TextView>(Resource.Id.ovTXT_DietaMS); } }
        TextView ovTXT_DietaPB { get { return FindViewById<TextView>(Resource.Id.ovTXT_DietaPB); } }
        TextView ovTXT_DietaNDT { get { return FindViewById<TextView>(Resource.Id.ovTXT_DietaNDT); } }
        TextView ovTXT_DiferencaMS { get { return FindViewById<TextView>(Resource.Id.ovTXT_DiferencaMS); } }
        TextView ovTXT_DiferencaPB { get { return FindViewById<TextView>(Resource.Id.ovTXT_DiferencaPB); } }
        TextView ovTXT_DiferencaNDT { get { return FindViewById<TextView>(Resource.Id.ovTXT_DiferencaNDT); } }


        public ResumoDietaMesActivity() : base(Resource.String.rebanholeiteiro_dieta_resumomes, "")
        {
        }


        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // When FechandoActivity() reports true, the rest of the setup, including the
                // Intent parsing and PreencheTela, is skipped.
                if (FechandoActivity()) { return; }

                this.IDVistoriaRebanhoLeiteiro = null;
                // The id travels as a string extra; an empty or missing string leaves the field
                // null.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"))) { this.IDVistoriaRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")); }
                this.Ano = Convert.ToInt32(this.Intent.GetStringExtra("Ano"));

                // The "Mes" extra is a string resource id, not a month number. Without it the
                // janeiro id is used, which maps to month 1 below.
                int mes = this.Intent.GetIntExtra("Mes", Resource.String.janeiro);
                switch (mes)
                {
                    case Resource.String.janeiro: { this.Mes = 1; } break;
                    case Resource.String.fevereiro: { this.Mes = 2; } break;
                    case Resource.String.marco: { this.Mes = 3; } break;
                    case Resource.String.abril: { this.Mes = 4; } break;
                    case Resource.String.maio: { this.Mes = 5; } break;
                    case Resource.String.junho: { this.Mes = 6; } break;
                    case Resource.String.julho: { this.Mes = 7; } break;
                    case Resource.String.agosto: { this.Mes = 8; } break;
                    case Resource.String.setembro: { this.Mes = 9; } break;
                    case Resource.String.outubro: { this.Mes = 10; } break;
                    case Resource.String.novembro: { this.Mes = 11; } break;
                    case Resource.String.dezembro: { this.Mes = 12; } break;
                }
                // The same resource id is resolved to its month name and formatted into the title
                // resource.
                this.Title = GetString(Resource.String.dieta_rebanholeiteiro_resumomes, GetString(mes));

                SetContentView(Resource.Layout.RebanhoLeiteiro_DietaResumoMes);

                // Any exception here, including a null IDVistoriaRebanhoLeiteiro reaching .Value
                // inside PreencheTela, lands in the catch below, which reports it and shows
                // ex.Message.
                PreencheTela();
            }
            catch (Exception ex) { DCUtils.EnviaInsights(ex); DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Center); }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while closing means no options menu is shown.
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.menubuildTabBar, menu);

            // The tour item is made visible here. Selecting it is handled in
            // OnOptionsItemSelected.
            menu.FindItem(Resource.Id.action_IniciarTour).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_IniciarTour:
                    Intent intent = new Intent(this, typeof(RebanhoLeiteiro_ConsultaPlantelParaDietaRebanhoLeiteiroActivity));
                    // The inspection id is passed as a string extra, or null when absent, matching
                    // how OnCreate reads it.
                    intent.PutExtra("IDVistoriaRebanhoLeiteiro", this.IDVistoriaRebanhoLeiteiro != null ? this.IDVistoriaRebanhoLeiteiro.ToString() : null);
                    DroidUtils.AbreActivity(intent);
                    break;
            }

            // Every selection, handled or not, is also passed to the base implementation.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Computes the monthly requirement, the supplied diet per product and the percentage gap
        /// for MS, PB and NDT, then binds them to the screen. Requirements come from the herd
        /// groups plus the first ConsumoRebanhoLeiteiro row; supplies come from the year's diet
        /// products plus the partner's pastures for Mes/Ano. Without that consumption row, only the
        /// adapter is set and the text views keep their previous text.
        /// </summary>
        private void PreencheTela()
        {
            // Only the first row is used, as the table of per-unit coefficients for maintenance
            // and milk production.
            ConsumoRebanhoLeiteiro consumoPadrao = consumoRebanhoLeiteiroDAO.Select().FirstOrDefault();
            List<RebanhoLeiteiro> lRebanho = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(this.IDVistoriaRebanhoLeiteiro.Value, "");

            decimal necessarioMS = 0;
            decimal necessarioPB = 0;
            decimal necessarioNdt = 0;
            // Percentage applied at the end. It stays 100 when there are no herd groups, and
            // becomes 0 when the first group's ConsumoBase_Raca is null, which zeroes all three
            // requirements.
            decimal consumoRacaBovinos = 100;
            decimal pesoUAfinal = (decimal)vistoriaRebanhoLeiteiroDAO.findPesoUnidadeAnimal(IDVistoriaRebanhoLeiteiro.Value);

            if (lRebanho != null && lRebanho.Count > 0)
            {
                consumoRacaBovinos = lRebanho[0].ConsumoBase_Raca ?? 0;
                foreach (RebanhoLeiteiro rebanho in lRebanho)
                {
                    decimal numero_animais = rebanho.NumeroAnimais;
                    // percentualConsumoUA is a percentage, so 80 becomes 0.8; null counts as 0.
                    decimal consumoUA = rebanho.percentualConsumoUA == null ? 0 : (decimal)rebanho.percentualConsumoUA / 100;
                    // Animal-unit equivalent of the group. Example: 20 animals × 0.8 = 16; with
                    // ManutencaoMateriaSeca 0.02 and pesoUAfinal 450, MS grows by 0.02 × 450 × 16
                    // = 144.
                    decimal consumoVacas = numero_animais * consumoUA;
                    if (consumoPadrao != null)
                    {
                        necessarioMS += consumoPadrao.ManutencaoMateriaSeca * pesoUAfinal * consumoVacas;
                        necessarioPB += consumoPadrao.ManutencaoProteinaBruta * pesoUAfinal * consumoVacas;
                        necessarioNdt += consumoPadrao.ManutencaoNutDigTotais * pesoUAfinal * consumoVacas;
                    }
                }
            }

            var producaoTotalDia = rebanhoLeiteiroDAO.findProducaoLeiteRebanho(IDVistoriaRebanhoLeiteiro.Value);

            if (consumoPadrao != null)
            {
                // Adds the milk-production part to maintenance and scales the daily figure to a
                // 30-day month and the breed percentage. Example: (144 + 0.4 × 300) × 30 × (100 /
                // 100) = 7920.
                necessarioMS = (necessarioMS + consumoPadrao.ProdLeiteMateriaSeca * producaoTotalDia) * 30 * (consumoRacaBovinos / 100);
                necessarioPB = (necessarioPB + consumoPadrao.ProdLeiteProteinaBruta * producaoTotalDia) * 30 * (consumoRacaBovinos / 100);
                necessarioNdt = (necessarioNdt + consumoPadrao.ProdLeiteNutDigTotais * producaoTotalDia) * 30 * (consumoRacaBovinos / 100);
            }

            List<ResumoProdutoDietaRebanhoLeiteiro> lDietaProduto = dietaRebanhoLeiteiroDAO.findResumoProdutoDietaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value, this.Ano);

            List<ResumoDietaRebanhoLeiteiro> lResumoDietaRebanhoLeiteiro = new List<ResumoDietaRebanhoLeiteiro>();


            if (consumoPadrao != null)
            {
                VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(this.IDVistoriaRebanhoLeiteiro.Value);
                long idParceiro = RegraAtendimento.atendimento.idParceiro;
                // A partner id of 0 in the current service is replaced by the partner of the
                // service linked to this inspection.
                if (idParceiro == 0) { idParceiro = AtendimentoRepository.Instance.GetPorID(vistoriaRebanhoLeiteiro.IDAtendimento).idParceiro; }

                List<PastagemProduto> lPastagemProduto = pastagemProdutoDAO.findPastagemProduto(idParceiro, this.Mes, this.Ano);

                // Gives the pasture loop a list to add to when the repository returned no diet
                // products. If both lists are null, lDietaProduto stays null and the product block
                // below is skipped.
                if (lDietaProduto == null && lPastagemProduto != null) { lDietaProduto = new List<ResumoProdutoDietaRebanhoLeiteiro>(); }

                // The necessarioMS check keeps the divisions below from hitting zero. Pastures
                // without Producao add nothing.
                if (lPastagemProduto != null && necessarioMS != 0)
                {
                    foreach (PastagemProduto pastagem in lPastagemProduto)
                    {
                        if (pastagem.Producao == null) { continue; }

                        if (lDietaProduto.Any(x => x.IDProduto == pastagem.IDProduto))
                        {
                            ResumoProdutoDietaRebanhoLeiteiro dieta = lDietaProduto.First(x => x.IDProduto == pastagem.IDProduto);

                            // Turns the product's current share back into an MS amount, adds the
                            // pasture's production and re-expresses the sum as a share. Example:
                            // 25% of 7920 = 1980; (396 + 1980) × 100 / 7920 = 30%, stored as both
                            // the share and the maximum.
                            decimal percentualOferecido = ((decimal)dieta.valorPercentualMaximo / 100) * necessarioMS;
                            decimal producaoTotal = ((decimal)pastagem.Producao + percentualOferecido) * 100 / necessarioMS;

                            // Because the maximum is overwritten as well, a second pasture row for
                            // the same product adds to this new value. Only the first matching
                            // diet entry is changed.
                            decimal percentual = producaoTotal;
                            decimal percentualMaximo = percentual;
                            dieta.valorPercentual = percentual;
                            dieta.valorPercentualMaximo = percentualMaximo;
                        }
                        else
                        {
                            // A pasture product not in the diet is added as a new entry, with its
                            // share of the requirement and its own nutrient fractions (null
                            // fractions become 0). Example: 396 × 100 / 7920 = 5%.
                            decimal percentual = (decimal)pastagem.Producao * 100 / necessarioMS;
                            decimal percentualMaximo = percentual;
                            lDietaProduto.Add(new ResumoProdutoDietaRebanhoLeiteiro() { IDProduto = pastagem.IDProduto, Descricao_Produto = pastagem.Descricao_Produto, MateriaSeca = pastagem.MateriaSeca ?? 0, ProteinaBruta = pastagem.ProteinaBruta ?? 0, NutDigTotais = pastagem.NutDigTotais ?? 0, valorPercentual = percentual, valorPercentualMaximo = percentualMaximo });
                        }
                    }
                }


                // The three summary rows are found again later by their Descricao strings "MS",
                // "PB" and "NDT", so these literals must stay in step with the lookups and the
                // display switch.
                lResumoDietaRebanhoLeiteiro.Add(new ResumoDietaRebanhoLeiteiro() { Descricao = "MS", Quantidade_Necessaria = necessarioMS });
                lResumoDietaRebanhoLeiteiro.Add(new ResumoDietaRebanhoLeiteiro() { Descricao = "PB", Quantidade_Necessaria = necessarioPB });
                lResumoDietaRebanhoLeiteiro.Add(new ResumoDietaRebanhoLeiteiro() { Descricao = "NDT", Quantidade_Necessaria = necessarioNdt });


                if (lDietaProduto != null)
                {

                    foreach (ResumoProdutoDietaRebanhoLeiteiro resumo in lDietaProduto)
                    {
                        decimal consumoExtraPorMesMateriaOrganica = 0;
                        // Uses the first consumoMes entry whose month equals Mes; the feed and
                        // silage amounts are per day, hence × 30.
                        if (resumo.consumoMes != null && resumo.consumoMes.Any(x => x.mes == (decimal)this.Mes))
                        {
                            ConsumoMes consumoMes = resumo.consumoMes.First(x => x.mes == (decimal)this.Mes);
                            consumoExtraPorMesMateriaOrganica = ((decimal)consumoMes.consumoRacao + (decimal)consumoMes.consumoSilagem) * 30;
                        }



                        if (resumo.Consumo != null && necessarioMS != 0)
                        {
                            // A recorded daily consumption overrides the share: consumption ×
                            // dry-matter fraction × 30 days, plus the monthly extra, as a
                            // percentage of the MS requirement. It is skipped when necessarioMS
                            // is 0.
                            resumo.valorPercentual = ((decimal)resumo.Consumo * (decimal)resumo.MateriaSeca * 30 + consumoExtraPorMesMateriaOrganica) * 100 / necessarioMS;
                            // The maximum is kept equal to the recalculated share.
                            resumo.valorPercentualMaximo = resumo.valorPercentual;
                        }

                        // A null IDProduto is looked up as -1. The Silagem, Racao, Feno and
                        // PreSecado flags are tested in that order, and the first one equal to 1
                        // decides the formula.
                        ComposicaoProduto composicaoProduto = ComposicaoProdutoRepository.Instance.GetComposicaoProduto(resumo.IDProduto ?? -1);
                        if (composicaoProduto.Silagem == 1)
                        {
                            DietaRebanhoLeiteiro dieta = DietaRebanhoLeiteiroRepository.Instance.GetPorID(resumo.IDDietaRebanhoLeiteiro);

                            // Monthly amount = animals × 30 × (base silage consumption of the diet
                            // record + the month-specific silage value). Example: 40 × 30 × (25 +
                            // 5) = 36000.
                            decimal materiaOrganica = resumo.NumeroAnimais_RebanhoLeiteiro * 30 * (dieta.ConsumoSilagem.GetValueOrDefault() + ResumoPastagemActivity.RegraResumoPastagem.GetValorMesComposicaoProduto(dieta, this.Mes, ResumoPastagemActivity.RegraResumoPastagem.TipoComposicaoProduto.Silagem));


                            // The other three fractions are applied in a chain: MS = amount ×
                            // MateriaSeca, then PB and NDT = MS × their fractions. Example: 36000
                            // × 0.35 = 12600 MS, × 0.08 = 1008 PB. Null fractions count as 0.
                            decimal materiaSeca = materiaOrganica * resumo.MateriaSeca.GetValueOrDefault();

                            resumo.MateriaOrganica_Dieta = materiaOrganica;
                            resumo.MateriaSeca_Dieta = materiaSeca;
                            resumo.ProteinaBruta_Dieta = materiaSeca * resumo.ProteinaBruta.GetValueOrDefault();
                            resumo.NutDigTotais_Dieta = materiaSeca * resumo.NutDigTotais.GetValueOrDefault();
                        }
                        else if (composicaoProduto.Racao == 1)
                        {
                            DietaRebanhoLeiteiro dieta = DietaRebanhoLeiteiroRepository.Instance.GetPorID(resumo.IDDietaRebanhoLeiteiro);

                            // Same formula as the silage branch, using ConsumoRacao and the Racao
                            // month value.
                            decimal materiaOrganica = resumo.NumeroAnimais_RebanhoLeiteiro * 30 * (dieta.ConsumoRacao.GetValueOrDefault() + ResumoPastagemActivity.RegraResumoPastagem.GetValorMesComposicaoProduto(dieta, this.Mes, ResumoPastagemActivity.RegraResumoPastagem.TipoComposicaoProduto.Racao));


                            decimal materiaSeca = materiaOrganica * resumo.MateriaSeca.GetValueOrDefault();

                            resumo.MateriaOrganica_Dieta = materiaOrganica;
                            resumo.MateriaSeca_Dieta = materiaSeca;
                            resumo.ProteinaBruta_Dieta = materiaSeca * resumo.ProteinaBruta.GetValueOrDefault();
                            resumo.NutDigTotais_Dieta = materiaSeca * resumo.NutDigTotais.GetValueOrDefault();
                        }
                        else if (composicaoProduto.Feno == 1)
                        {
                            DietaRebanhoLeiteiro dieta = DietaRebanhoLeiteiroRepository.Instance.GetPorID(resumo.IDDietaRebanhoLeiteiro);

                            // Same formula, using ConsumoFeno and the Feno month value.
                            decimal materiaOrganica = resumo.NumeroAnimais_RebanhoLeiteiro * 30 * (dieta.ConsumoFeno.GetValueOrDefault() + ResumoPastagemActivity.RegraResumoPastagem.GetValorMesComposicaoProduto(dieta, this.Mes, ResumoPastagemActivity.RegraResumoPastagem.TipoComposicaoProduto.Feno));

                            decimal materiaSeca = materiaOrganica * resumo.MateriaSeca.GetValueOrDefault();

                            resumo.MateriaOrganica_Dieta = materiaOrganica;
                            resumo.MateriaSeca_Dieta = materiaSeca;
                            resumo.ProteinaBruta_Dieta = materiaSeca * resumo.ProteinaBruta.GetValueOrDefault();
                            resumo.NutDigTotais_Dieta = materiaSeca * resumo.NutDigTotais.GetValueOrDefault();
                        }
                        else if (composicaoProduto.PreSecado == 1)
                        {
                            DietaRebanhoLeiteiro dieta = DietaRebanhoLeiteiroRepository.Instance.GetPorID(resumo.IDDietaRebanhoLeiteiro);

                            // Same formula, using ConsumoPreSecado and the PreSecado month value.
                            decimal materiaOrganica = resumo.NumeroAnimais_RebanhoLeiteiro * 30 * (dieta.ConsumoPreSecado.GetValueOrDefault() + ResumoPastagemActivity.RegraResumoPastagem.GetValorMesComposicaoProduto(dieta, this.Mes, ResumoPastagemActivity.RegraResumoPastagem.TipoComposicaoProduto.PreSecado));

                            decimal materiaSeca = materiaOrganica * resumo.MateriaSeca.GetValueOrDefault();

                            resumo.MateriaOrganica_Dieta = materiaOrganica;
                            resumo.MateriaSeca_Dieta = materiaSeca;
                            resumo.ProteinaBruta_Dieta = materiaSeca * resumo.ProteinaBruta.GetValueOrDefault();
                            resumo.NutDigTotais_Dieta = materiaSeca * resumo.NutDigTotais.GetValueOrDefault();
                        }
                        else
                        {
                            // Products with none of those flags, such as pastures, take their
                            // share of the MS requirement. Example: 7920 × 30 / 100 = 2376, then ×
                            // 0.25 MS = 594. A zero or null fraction gives 0 for that nutrient and
                            // for everything derived from it.
                            resumo.MateriaOrganica_Dieta = lResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("MS")).Quantidade_Necessaria * (resumo.valorPercentual / 100);
                            resumo.MateriaSeca_Dieta = resumo.MateriaSeca.GetValueOrDefault() != 0 ? (resumo.MateriaOrganica_Dieta * (decimal)resumo.MateriaSeca) : 0;
                            resumo.ProteinaBruta_Dieta = resumo.ProteinaBruta.GetValueOrDefault() != 0 ? (resumo.MateriaSeca_Dieta * (decimal)resumo.ProteinaBruta) : 0;
                            resumo.NutDigTotais_Dieta = resumo.NutDigTotais.GetValueOrDefault() != 0 ? (resumo.MateriaSeca_Dieta * (decimal)resumo.NutDigTotais) : 0;

                        }

                    }

                    // The supplied totals are sums over every product, including pasture entries
                    // added above.
                    lResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("MS")).Quantidade_Dieta = lDietaProduto.Sum(x => x.MateriaSeca_Dieta);
                    lResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("PB")).Quantidade_Dieta = lDietaProduto.Sum(x => x.ProteinaBruta_Dieta);
                    lResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("NDT")).Quantidade_Dieta = lDietaProduto.Sum(x => x.NutDigTotais_Dieta);


                }

                foreach (var resumo in lResumoDietaRebanhoLeiteiro)
                {
                    // Gap as a percentage of the requirement. Example: (7128 − 7920) / 7920 × 100
                    // = −10%. When the requirement is 0 the field is left unset.
                    if (resumo.Quantidade_Necessaria != 0) { resumo.Quantidade_Diferenca = ((resumo.Quantidade_Dieta - resumo.Quantidade_Necessaria) / resumo.Quantidade_Necessaria) * 100; }
                }
            }




            // The list is empty when consumoPadrao is null, so in that case no text view is
            // written.
            foreach (ResumoDietaRebanhoLeiteiro resumo in lResumoDietaRebanhoLeiteiro)
            {
                switch (resumo.Descricao)
                {
                    case "MS":
                        {
                            ovTXT_NecessidadeMS.Text = resumo.Quantidade_Necessaria.ToNumero(2);
                            ovTXT_DietaMS.Text = resumo.Quantidade_Dieta.ToNumero(2);
                            ovTXT_DiferencaMS.Text = resumo.Quantidade_Diferenca.ToNumero(2) + "%";
                            // A negative gap, a diet below the requirement, is shown in italics.
                            ovTXT_DiferencaMS.SetTypeface(null, resumo.Quantidade_Diferenca < 0 ? TypefaceStyle.Italic : TypefaceStyle.Normal); 
                        }
                        break;
                    case "PB":
                        {
                            ovTXT_NecessidadePB.Text = resumo.Quantidade_Necessaria.ToNumero(2);
                            ovTXT_DietaPB.Text = resumo.Quantidade_Dieta.ToNumero(2);
                            ovTXT_DiferencaPB.Text = resumo.Quantidade_Diferenca.ToNumero(2) + "%";
                            ovTXT_DiferencaPB.SetTypeface(null, resumo.Quantidade_Diferenca < 0 ? TypefaceStyle.Italic : TypefaceStyle.Normal); 
                        }
                        break;
                    case "NDT":
                        {
                            ovTXT_NecessidadeNDT.Text = resumo.Quantidade_Necessaria.ToNumero(2);
                            ovTXT_DietaNDT.Text = resumo.Quantidade_Dieta.ToNumero(2);
                            ovTXT_DiferencaNDT.Text = resumo.Quantidade_Diferenca.ToNumero(2) + "%";
                            ovTXT_DiferencaNDT.SetTypeface(null, resumo.Quantidade_Diferenca < 0 ? TypefaceStyle.Italic : TypefaceStyle.Normal); 
                        }
                        break;
                }



            }


            // lDietaProduto may be null here, when the repository returned none and there were no
            // pastures to add.
            this.ovLV_ResumoDietaMes.Adapter = new ResumoDietaMesAdapter(this, lDietaProduto);
            // The empty-state layout is shown only when the adapter has zero items, and the list
            // view is shown exactly when the empty layout is hidden.
            this.ovLL_Vazio.Visibility = this.ovLV_ResumoDietaMes.Adapter == null || this.ovLV_ResumoDietaMes.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            this.ovLV_ResumoDietaMes.Visibility = this.ovLL_Vazio.Visibility == ViewStates.Gone ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Recomputes the whole screen whenever a started activity returns, whatever the
            // request or result code. It runs outside OnCreate's try/catch, so an exception here
            // is not reported or shown by that handler.
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
