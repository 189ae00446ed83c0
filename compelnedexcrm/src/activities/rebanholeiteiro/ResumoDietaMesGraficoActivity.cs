/*
 * Shows a monthly diet summary for a dairy-herd inspection: the herd's dry matter (MS), crude
 * protein (PB) and total digestible nutrient (NDT) needs against what the diet products supply for
 * one month. OnCreate reads the inspection id, a comma-separated list of animal categories, the
 * year and a month-name string resource from the Intent, then sets the layout and calls
 * PreencheTela. PreencheTela builds the needs from the first consumption-parameter row, the herd
 * rows and the herd's milk production. It turns the chosen month's product consumption into detail
 * rows, fills the three summary lines and binds the rows to the list. It runs again from
 * OnActivityResult, so data changed in child screens is recomputed.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Orientation, screen-size and keyboard changes do not recreate the activity, so OnCreate and
    /// the repository reads in PreencheTela do not run again on rotation.
    /// </summary>
    [Android.App.Activity(Label = "ResumoDietaMesActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ResumoDietaMesGraficoActivity : CRMActivity
    {

        /// <summary>
        /// Each repository property returns the shared Instance on every access and keeps no
        /// reference of its own.
        /// </summary>
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO
        {
            get { return VistoriaRebanhoLeiteiroRepository.Instance; }
        }

        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO
        {
            get { return RebanhoLeiteiroRepository.Instance; }
        }

        private ConsumoRebanhoLeiteiroRepository consumoRebanhoLeiteiroDAO
        {
            get { return ConsumoRebanhoLeiteiroRepository.Instance; }
        }
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO
        {
            get { return DietaRebanhoLeiteiroRepository.Instance; }
        }

        private PastagemProdutoRepository pastagemProdutoDAO
        {
            get { return PastagemProdutoRepository.Instance; }
        }

        /// <summary>
        /// Null when the Intent has no inspection id; PreencheTela then returns at once and leaves
        /// the layout unfilled.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro;
        /// <summary>
        /// Filled from the CATEGORIAANIMAL extra and joined back into a comma-separated string for
        /// the repository filters, or passed as a list to the diet business object.
        /// </summary>
        private List<long> CategoriasAnimal { get; set; } = new List<long>();

        /// <summary>
        /// Mes holds 1 to 12 after OnCreate, or stays 0 when the month extra matches no case, and
        /// then no detail row is built.
        /// </summary>
        private int Ano;
        private int Mes;

        public ResumoDietaMesGraficoActivity() : base(Resource.String.titulo_resumoDietaGrafico, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // When FechandoActivity reports true, setup stops right after base.OnCreate, with
                // no layout set and no data loaded.
                if (FechandoActivity())
                    return;

                // The id arrives as a string; a non-numeric value makes Convert.ToInt64 throw, and
                // the catch below handles it.
                IDVistoriaRebanhoLeiteiro = null;
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                // This extra must be present: Split on a null string throws. Each piece must parse
                // as a long, so an input like "3,,5" fails on the empty piece; any such exception
                // is caught below.
                foreach (var categoria in Intent.GetStringExtra("CATEGORIAANIMAL").Split(','))
                {
                    CategoriasAnimal.Add(Convert.ToInt64(categoria));
                }

                // Convert.ToInt32 returns 0 for a missing (null) extra, so the year then goes to
                // the business object as 0.
                Ano = Convert.ToInt32(Intent.GetStringExtra("Ano"));
                // The month arrives as the resource id of its name string, not as a number;
                // January's id is the default. The switch maps the id to 1–12, and the same id
                // names the month in the title.
                int MesString = Intent.GetIntExtra("Mes", Resource.String.janeiro);
                switch (MesString)
                {
                    case Resource.String.janeiro:
                        Mes = 1;
                        break;
                    case Resource.String.fevereiro:
                        Mes = 2;
                        break;
                    case Resource.String.marco:
                        Mes = 3;
                        break;
                    case Resource.String.abril:
                        Mes = 4;
                        break;
                    case Resource.String.maio:
                        Mes = 5;
                        break;
                    case Resource.String.junho:
                        Mes = 6;
                        break;
                    case Resource.String.julho:
                        Mes = 7;
                        break;
                    case Resource.String.agosto:
                        Mes = 8;
                        break;
                    case Resource.String.setembro:
                        Mes = 9;
                        break;
                    case Resource.String.outubro:
                        Mes = 10;
                        break;
                    case Resource.String.novembro:
                        Mes = 11;
                        break;
                    case Resource.String.dezembro:
                        Mes = 12;
                        break;
                }

                Title = GetString(Resource.String.titulo_resumoDietaMes, GetString(MesString));

                // The layout must be set before PreencheTela, because every control property below
                // looks its view up in this layout.
                SetContentView(Resource.Layout.tela_rebanholeiteiro_resumodietadetalhe_grafico);

                PreencheTela();
            }
            catch (Exception ex)
            {
                // Any failure during setup is reported through DCUtils.EnviaInsights and shown to
                // the user as a message; the activity stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing shows no menu.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_mais, menu);

            // Of the items in menu_mais, this method makes only the plantel item visible.
            menu.FindItem(Resource.Id.opc_alterarplantel).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.opc_alterarplantel)
            {
                Intent activityIntent = new Intent(this, typeof(RebanhoLeiteiro_ConsultaPlantelParaDietaRebanhoLeiteiroActivity));
                // Passes the inspection id in the same string form OnCreate reads; when the id is
                // null the extra is null.
                activityIntent.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro?.ToString());
                DroidUtils.AbreActivity(activityIntent);
            }

            // The base call runs for every item, including the one handled above.
            return base.OnOptionsItemSelected(item);
        }

        #region Controls
        /// <summary>
        /// Each control property calls FindViewById on every access, so it returns a view only
        /// after SetContentView and reads the current layout each time.
        /// </summary>
        private ListView ovLV_ResumoDietaMes
        {
            get { return FindViewById<ListView>(Resource.Id.ovLV_ResumoDietaMes); }
        }

        private LinearLayout ovLL_Vazio
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio); }
        }

        #region - Informativo

        /// <summary>
        /// One set of three lines per nutrient: need, diet supply and the percentage difference
        /// between them.
        /// </summary>
        private TextView ovTXT_NecessidadeMS
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_NecessidadeMS); }
        }

        private TextView ovTXT_NecessidadePB
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_NecessidadePB); }
        }

        private TextView ovTXT_NecessidadeNDT
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_NecessidadeNDT); }
        }

        private TextView ovTXT_DietaMS
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DietaMS); }
        }

        private TextView ovTXT_DietaPB
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DietaPB); }
        }

        private TextView ovTXT_DietaNDT
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DietaNDT); }
        }


        private TextView ovTXT_DiferencaMS
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DiferencaMS); }
        }

        private TextView ovTXT_DiferencaPB
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DiferencaPB); }
        }

        private TextView ovTXT_DiferencaNDT
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DiferencaNDT); }
        }
        #endregion
        #endregion


        /// <summary>
        /// Needs are built in two stages. Per-animal maintenance comes first, from the herd rows;
        /// milk-production needs are then added, and the sum is scaled by 30 and percentualMin.
        /// Being async void, exceptions it throws are raised on the synchronization context and do
        /// not reach OnCreate's catch.
        /// </summary>
        private async void PreencheTela()
        {
            if (IDVistoriaRebanhoLeiteiro == null)
                return;

            // Used as the factor 100 that turns ratios into percentages, and as the Percentual
            // given to a product when the MS need is zero.
            var MIN_PERCENTUAL = 100;

            // Only the first consumption-parameter row is used. With no row, every need stays 0,
            // the per-product Percentual falls back to 100, and all differences show 0.
            ConsumoRebanhoLeiteiro consumo = consumoRebanhoLeiteiroDAO.Select().FirstOrDefault();
            List<RebanhoLeiteiro> rebanho = RebanhoLeiteiroRepository.Instance.SelectPorIDVistoriaRebanhoLeiteiro((long)IDVistoriaRebanhoLeiteiro, string.Join(",", CategoriasAnimal));
            // percentualMin keeps 100 when the herd list is empty, so the final scaling step
            // leaves the needs unchanged.
            decimal necessidadeMS = 0, necessidadePB = 0, necessidadeNDT = 0, percentualMin = 100;

            var pesoUnidadeAnimal = (decimal)VistoriaRebanhoLeiteiroRepository.Instance.findPesoUnidadeAnimal((long)IDVistoriaRebanhoLeiteiro);

            if (rebanho != null && rebanho.Count > 0)
            {
                // The scaling percentage comes from the first herd row only and applies to the
                // whole herd.
                percentualMin = rebanho[0].ConsumoBase_Raca.Value;
                foreach (RebanhoLeiteiro item in rebanho)
                {
                    // fator is the head count weighted by the row's consumption percentage, and a
                    // null percentage gives 0. For example, 10 animals at 80 give 10 × 0.8 = 8;
                    // with ManutencaoMateriaSeca 0.02 and an animal-unit weight of 450, the MS
                    // need grows by 0.02 × 450 × 8 = 72.
                    decimal fator = (decimal)item.NumeroAnimais * ((item.percentualConsumoUA / 100) ?? 0);

                    if (consumo != null)
                    {
                        necessidadeMS += consumo.ManutencaoMateriaSeca * pesoUnidadeAnimal * fator;
                        necessidadePB += consumo.ManutencaoProteinaBruta * pesoUnidadeAnimal * fator;
                        necessidadeNDT += consumo.ManutencaoNutDigTotais * pesoUnidadeAnimal * fator;
                    }
                }
            }

            // Milk production is filtered by the same inspection and categories as the herd rows.
            decimal producaoLeiteRebanho = RebanhoLeiteiroRepository.Instance.findProducaoLeiteRebanho((long)IDVistoriaRebanhoLeiteiro, string.Join(",", CategoriasAnimal));

            if (consumo != null)
            {
                // Continuing the example: with ProdLeiteMateriaSeca 0.5 and production 100, (72 +
                // 50) × 30 = 3660, and with percentualMin 90 the MS need becomes 3294. PB and NDT
                // follow the same formula with their own coefficients.
                necessidadeMS = (necessidadeMS + (consumo.ProdLeiteMateriaSeca * producaoLeiteRebanho)) * 30 * (percentualMin / 100);
                necessidadePB = (necessidadePB + (consumo.ProdLeiteProteinaBruta * producaoLeiteRebanho)) * 30 * (percentualMin / 100);
                necessidadeNDT = (necessidadeNDT + (consumo.ProdLeiteNutDigTotais * producaoLeiteRebanho)) * 30 * (percentualMin / 100);
            }

            // Fetches per-product consumption for the whole year; only the column for Mes is read
            // below.
            var ResumoDieta = await new ResumoPastagemGraficoDietaBO(null, null).GetDadosGraficoDietaAsync((long)IDVistoriaRebanhoLeiteiro, Ano, CategoriasAnimal, false);

            List<ResumoDietaGraficoDetalhamento> listaDetalheDieta = new List<ResumoDietaGraficoDetalhamento>();
            if (ResumoDieta != null)
            {
                foreach (var item in ResumoDieta)
                {
                    // Each block keeps a product only when Mes selects that block's month and its
                    // consumption is above zero. Percentual is its share of the MS need, e.g. 500
                    // / 3294 × 100 ≈ 15.18. MateriaOrganica divides by MateriaSeca only when the
                    // month value equals Consumo × MateriaSeca, and otherwise takes the month
                    // value unchanged. PB and NDT scale the month value by the product's
                    // fractions.
                    if (Mes == 1 && item.ConsumoMes1 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes1 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes1 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes1 / item.MateriaSeca : item.ConsumoMes1,
                            MateriaSeca = item.ConsumoMes1,
                            ProteinaBruta = item.ConsumoMes1 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes1 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 2 && item.ConsumoMes2 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes2 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes2 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes2 / item.MateriaSeca : item.ConsumoMes2,
                            MateriaSeca = item.ConsumoMes2,
                            ProteinaBruta = item.ConsumoMes2 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes2 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 3 && item.ConsumoMes3 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes3 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes3 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes3 / item.MateriaSeca : item.ConsumoMes3,
                            MateriaSeca = item.ConsumoMes3,
                            ProteinaBruta = item.ConsumoMes3 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes3 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 4 && item.ConsumoMes4 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes4 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes4 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes4 / item.MateriaSeca : item.ConsumoMes4,
                            MateriaSeca = item.ConsumoMes4,
                            ProteinaBruta = item.ConsumoMes4 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes4 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 5 && item.ConsumoMes5 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes5 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes5 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes5 / item.MateriaSeca : item.ConsumoMes5,
                            MateriaSeca = item.ConsumoMes5,
                            ProteinaBruta = item.ConsumoMes5 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes5 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 6 && item.ConsumoMes6 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes6 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes6 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes6 / item.MateriaSeca : item.ConsumoMes6,
                            MateriaSeca = item.ConsumoMes6,
                            ProteinaBruta = item.ConsumoMes6 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes6 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 7 && item.ConsumoMes7 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes7 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes7 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes7 / item.MateriaSeca : item.ConsumoMes7,
                            MateriaSeca = item.ConsumoMes7,
                            ProteinaBruta = item.ConsumoMes7 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes7 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 8 && item.ConsumoMes8 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes8 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes8 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes8 / item.MateriaSeca : item.ConsumoMes8,
                            MateriaSeca = item.ConsumoMes8,
                            ProteinaBruta = item.ConsumoMes8 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes8 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 9 && item.ConsumoMes9 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes9 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes9 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes9 / item.MateriaSeca : item.ConsumoMes9,
                            MateriaSeca = item.ConsumoMes9,
                            ProteinaBruta = item.ConsumoMes9 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes9 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 10 && item.ConsumoMes10 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes10 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes10 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes10 / item.MateriaSeca : item.ConsumoMes10,
                            MateriaSeca = item.ConsumoMes10,
                            ProteinaBruta = item.ConsumoMes10 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes10 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 11 && item.ConsumoMes11 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes11 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes11 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes11 / item.MateriaSeca : item.ConsumoMes11,
                            MateriaSeca = item.ConsumoMes11,
                            ProteinaBruta = item.ConsumoMes11 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes11 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }

                    if (Mes == 12 && item.ConsumoMes12 > 0)
                    {
                        listaDetalheDieta.Add(new ResumoDietaGraficoDetalhamento
                        {
                            ResumoProdutoId = item.IdProduto,
                            Percentual = necessidadeMS != 0 ? ((item.ConsumoMes12 / necessidadeMS) * (decimal)MIN_PERCENTUAL) : (decimal)MIN_PERCENTUAL,
                            MateriaOrganica = item.ConsumoMes12 == (item.Consumo * item.MateriaSeca) ? item.ConsumoMes12 / item.MateriaSeca : item.ConsumoMes12,
                            MateriaSeca = item.ConsumoMes12,
                            ProteinaBruta = item.ConsumoMes12 * item.ProteinaBruta,
                            NutrientesDigestiveisTotais = item.ConsumoMes12 * item.NutrientesDigestiveisTotais,
                            ProdutoDescricao = item.DescricaoProduto
                        });
                    }
                }
            }

            //Informativo.
            ovTXT_NecessidadeMS.Text = necessidadeMS.ToNumero(2);
            // The diet's MS supply is the sum of the month values of the detail rows.
            ovTXT_DietaMS.Text = listaDetalheDieta.Sum(x => x.MateriaSeca).ToNumero(2);
            // The difference is relative to the need and is 0 whenever the need is zero. For
            // example, supply 3000 against need 3294 gives (3000 − 3294) / 3294 × 100 ≈ −8.93.
            decimal? diferenca = (necessidadeMS != 0 && !(necessidadeMS == 0 && listaDetalheDieta.Sum(x => x.MateriaSeca) == 0)) ? ((listaDetalheDieta.Sum(x => x.MateriaSeca) - necessidadeMS) / necessidadeMS) * (decimal)MIN_PERCENTUAL : 0;
            ovTXT_DiferencaMS.Text = $"{diferenca.ToNumero(2)}%";
            // A shortfall, meaning a negative difference, is shown in italics; a zero or positive
            // difference is shown in normal style.
            ovTXT_DiferencaMS.SetTypeface(null, diferenca < 0 ? TypefaceStyle.Italic : TypefaceStyle.Normal);

            ovTXT_NecessidadePB.Text = necessidadePB.ToNumero(2);
            ovTXT_DietaPB.Text = listaDetalheDieta.Sum(x => x.ProteinaBruta).ToNumero(2);
            // PB uses the same relative-difference rule as MS.
            diferenca = (necessidadePB != 0 && !(necessidadePB == 0 && listaDetalheDieta.Sum(x => x.ProteinaBruta) == 0)) ? ((listaDetalheDieta.Sum(x => x.ProteinaBruta) - necessidadePB) / necessidadePB) * (decimal)MIN_PERCENTUAL : 0;
            ovTXT_DiferencaPB.Text = $"{diferenca.ToNumero(2)}%";
            ovTXT_DiferencaPB.SetTypeface(null, diferenca < 0 ? TypefaceStyle.Italic : TypefaceStyle.Normal);

            ovTXT_NecessidadeNDT.Text = necessidadeNDT.ToNumero(2);
            ovTXT_DietaNDT.Text = listaDetalheDieta.Sum(x => x.NutrientesDigestiveisTotais).ToNumero(2);
            // NDT uses the same relative-difference rule as MS.
            diferenca = (necessidadeNDT != 0 && !(necessidadeNDT == 0 && listaDetalheDieta.Sum(x => x.NutrientesDigestiveisTotais) == 0)) ? ((listaDetalheDieta.Sum(x => x.NutrientesDigestiveisTotais) - necessidadeNDT) / necessidadeNDT) * (decimal)MIN_PERCENTUAL : 0;
            ovTXT_DiferencaNDT.Text = $"{diferenca.ToNumero(2)}%";
            ovTXT_DiferencaNDT.SetTypeface(null, diferenca < 0 ? TypefaceStyle.Italic : TypefaceStyle.Normal);

            // A new adapter is built on every call, so a refresh replaces the previous rows
            // entirely.
            ovLV_ResumoDietaMes.Adapter = new ResumoDietaMesGraficoAdapter(this, listaDetalheDieta);
            // The adapter was just assigned, so the empty-state panel shows exactly when no
            // product had consumption in the chosen month.
            ovLL_Vazio.Visibility = ovLV_ResumoDietaMes.Adapter == null || ovLV_ResumoDietaMes.Adapter.Count > 0 ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            // The list and the empty-state panel always have opposite visibility.
            ovLV_ResumoDietaMes.Visibility = ovLL_Vazio.Visibility == Android.Views.ViewStates.Gone ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // Any result delivered to this activity triggers a full recompute from the
            // repositories before the base handler runs, whatever the request or result code.
            PreencheTela();

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
