/*
 * A ViewPager adapter that shows one page per activity of a workflow step, in ascending Ordem
 * order, for one workflow follow-up. Each page shows the property, season, partner and field
 * details, a row of position dots, and a list of the records already made for that activity plus
 * "pending" or "optional" placeholder rows. InstantiateItem builds a page by calling
 * PreencheListaAtividades, which fills the shared listAtividades field from the database. It then
 * derives the done, pending and total counts and puts the rows into the container's listing list.
 * Tapping the add button or a row goes through AbreTelaAtividade, which starts the matching
 * activity screen. If the follow-up is closed (Encerrado), the user is first asked whether to
 * reopen it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Drarator.Commom;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using Android.Content.Res;
using Android.Locations;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.Regras.exception;

namespace com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
    class FluxoDeAtividadeAcompanhamentoAtividadeAdapter : PagerAdapter
    {
        /// <summary>
        /// Shared with the page list adapters: InstantiateItem replaces its listing list with a new
        /// list on every call, so each page's list adapter keeps the list it was given.
        /// </summary>
        ContainerFluxoDeAtividadeAcompanhamentoAtividade ContainerFluxoDeAtividadeAcompanhamentoAtividade;
        FluxoDeAtividadeAcompanhamentoAtividadeActivity context;
        /// <summary>
        /// The step's activities sorted by Ordem; page position N is element N, and Count,
        /// GetHeaderTitle and GetPageTitleFormatted all index into it.
        /// </summary>
        List<FluxoDeAtividadeEtapaAtividade> listaFluxoDeAtividadeEtapaAtividade;        
        string Cultivar;
        string AreaCultivar;
        long? IDPlantio;
        long? IDParceiro;        

        /// <summary>
        /// Filled by PreencheListaAtividades and read right after by InstantiateItem, so it only
        /// holds the activity of the page most recently built.
        /// </summary>
        List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> listAtividades = new List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
        /// <summary>
        /// Set as a side effect of GetPageTitleFormatted; it holds the activity before the titled
        /// page, or the first one at position 0.
        /// </summary>
        FluxoDeAtividadeEtapaAtividade AtividadeAtual = new FluxoDeAtividadeEtapaAtividade();

        /// <summary>
        /// idPlantio defaults to -1 rather than null, so AbreTelaAtividade still sends the
        /// IDPlantio extra unless a caller passes null explicitly.
        /// </summary>
        public FluxoDeAtividadeAcompanhamentoAtividadeAdapter(FluxoDeAtividadeAcompanhamentoAtividadeActivity context,ContainerFluxoDeAtividadeAcompanhamentoAtividade ContainerFluxoDeAtividadeAcompanhamentoAtividade, string cultivar = "", string areaCultivar = "", long? idPlantio = -1)
        {
            this.context = context;
            this.listaFluxoDeAtividadeEtapaAtividade = ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.OrderBy(x => x.Ordem).ToList();            
            this.ContainerFluxoDeAtividadeAcompanhamentoAtividade = ContainerFluxoDeAtividadeAcompanhamentoAtividade;
            this.Cultivar = cultivar;            
            // The area label is built once here, with the TZ area text as a prefix, even when
            // areaCultivar is empty; the text is shown whenever the cultivar row is visible.
            this.AreaCultivar = $"{TZ.TXT_AREA()}: {areaCultivar}";
            this.IDPlantio = idPlantio;
            // The partner ID is copied from the container and is later passed to the Recomendacao
            // and ServicoAtendimento screens.
            this.IDParceiro = ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDParceiro;            
        }

        public override int Count
        {
            get { return this.listaFluxoDeAtividadeEtapaAtividade.Count; }
        }

        /// <summary>
        /// Builds a page from scratch on each call and adds it to the pager. The counters start
        /// from whatever listAtividades holds, but Realizados is recomputed once
        /// PreencheListaAtividades has run for this page's activity.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup convertView, int position)
        {
            decimal Pendentes = 0;
            decimal Realizados = Convert.ToDecimal(listAtividades.Count);
            decimal Total = 0;
            // A new list is assigned rather than the old one being cleared, so pages built earlier
            // keep their own rows in their list adapters.
            ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem = new List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();
            FluxoDeAtividadeEtapaAtividade item = listaFluxoDeAtividadeEtapaAtividade[position];
            var view = LayoutInflater.From(convertView.Context).Inflate(Resource.Layout.row_fluxodeatividadeacompanhamento_atividade, convertView, false);
            view.FindViewById<TextView>(Resource.Id.textPropriedadesFluxoAcompanhamentoAtividade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Propriedade;
            view.FindViewById<TextView>(Resource.Id.textSafraFluxoAcompanhamentoAtividade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Safra;
            view.FindViewById<TextView>(Resource.Id.textParceiroFluxoAcompanhamentoAtividade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Parceiro;
            view.FindViewById<TextView>(Resource.Id.textTalhaoFluxoAcompanhamentoAtividade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Talhao;

            var TabelaCultivar = view.FindViewById<TableRow>(Resource.Id.TabelaCultivar);

            // The cultivar row is hidden when no cultivar name was given, which is the constructor
            // default.
            if (Cultivar == null || Cultivar == "")
            {
                TabelaCultivar.Visibility = ViewStates.Gone;
            }
            else
            {
                TabelaCultivar.Visibility = ViewStates.Visible;
            }

            view.FindViewById<TextView>(Resource.Id.textCultivarFluxoAcompanhamentoAtividade).Text = Cultivar;
            view.FindViewById<TextView>(Resource.Id.textCultivarAreaFluxoAcompanhamentoAtividade).Text = AreaCultivar;
            // Areas are shown with two decimals followed by "HA"; a null area leaves the label
            // empty rather than showing zero.
            view.FindViewById<TextView>(Resource.Id.textAreaPropriedadeFluxoAcompanhamentoAtividade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaPropriedade == null ? string.Empty : TZ.TXT_AREA() + " " + ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaPropriedade.Value.ToString("N2") + "HA";
            view.FindViewById<TextView>(Resource.Id.textAreaTalhaoFluxoAcompanhamentoAtividade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaTalhao == null ? string.Empty : TZ.TXT_AREA() + " " + ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaTalhao.Value.ToString("N2") + "HA";
            
            var btnEfetuarLancamento = view.FindViewById<TextView>(Resource.Id.btnEfetuarLancamento);            
            btnEfetuarLancamento.Text = FAUtil.GetCheatSheet("plus-square");
            btnEfetuarLancamento.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
            btnEfetuarLancamento.SetTextColor(Color.ParseColor("#4f853d"));
            btnEfetuarLancamento.SetTextSize(ComplexUnitType.Pt, 16);
            // The add button opens the activity screen without a key, so AbreTelaAtividade sends
            // -1 and the target screen opens for a new record.
            btnEfetuarLancamento.Click += async delegate
            {
                // A closed follow-up must be reopened before a new record is added. If the user
                // declines, nothing opens.
                if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Encerrado)
                {
                    EventHandler<Android.Content.DialogClickEventArgs> processarNo = async delegate
                    {
                        
                    };

                    EventHandler<Android.Content.DialogClickEventArgs> processarSim = async delegate
                    {
                        var fluxoBo = new FluxoDeAtividadeAcompanhamentoBO();
                        // The reopen is awaited so the follow-up is open before the activity
                        // screen starts.
                        await fluxoBo.ReabrirAsync(FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento);
                        AbreTelaAtividade(item);
                    };

                    await context.abreConfirmacaoAsync(Resource.String.atencao, Drarator.Commom.TZ.TXT_FLUXODEATIVIDADE_MSG_REABRIR, processarSim, processarNo);
                }
                else
                    AbreTelaAtividade(item);
            };

            // Draws one dot per step activity; the dot at this page's position is gray and the
            // rest are light gray. All dots go into the idDotCodigoAtividade layout.
            TextView[] ps = new TextView[listaFluxoDeAtividadeEtapaAtividade.Count];
            for (int i = 0; i < ps.Length; i++)
            {
                ps[i] = new TextView(context);
                if (i == position)
                {
                    ps[i].SetTextColor(Color.Gray);
                }
                else
                {
                    ps[i].SetTextColor(Color.LightGray);
                }

                ps[i].Text = FAUtil.GetCheatSheet("circle");
                ps[i].SetTypeface(Typefaces.get(context, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);
                ps[i].TextAlignment = TextAlignment.Center;
                ps[i].Gravity = GravityFlags.Center;
                ps[i].SetBackgroundColor(Color.Transparent);
                ps[i].SetPadding(2, 0, 2, 0);
                ps[i].TextSize = 10;
                view.FindViewById<LinearLayout>(Resource.Id.idDotCodigoAtividade).SetGravity(GravityFlags.Center);
                view.FindViewById<LinearLayout>(Resource.Id.idDotCodigoAtividade).AddView(ps[i]);
            }                        

            // This runs synchronously on the page build, showing a progress dialog while it loads
            // this activity's records into listAtividades.
            this.PreencheListaAtividades(item);
            
            Realizados = Convert.ToDecimal(listAtividades.Count);

            // Pending is only counted for required activities with a minimum set. For example, a
            // minimum of 3 with 1 done gives 2 pending and a total of 3. A minimum of 3 with 4
            // done fails the comparison, giving 0 pending and a total of 4. A null minimum makes
            // the lifted comparison false, so pending stays 0.
            if (item.Obrigatorio)
            {
                if (item.QuantidadeMinima >= Realizados && item.QuantidadeMinima != null)
                {
                    Pendentes = item.QuantidadeMinima.Value - Realizados;
                }
                else
                {
                    Pendentes = 0;
                }
            }
            else
            {
                Pendentes = 0;
            }            

            Total = Pendentes + Realizados;

            // Real records come first in the listing, keeping their IDs, keys, situation and date
            // as loaded.
            foreach (var atividade in listAtividades)
            {
                
                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.Add(new ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
                {                    
                    ID = atividade.ID,
                    IDChave = atividade.IDChave,
                    Descricao = atividade.Descricao,
                    Situacao = atividade.Situacao,
                    Atividade = atividade.Atividade,
                    Datahora = atividade.Datahora,                    
                });
            }

            // Each missing required record gets a placeholder row with ID and IDChave of -1, the
            // activity's selector text and an upper-cased "pending" situation. The -1 key makes a
            // tap on it open a new record.
            for (int x = 0; x < Pendentes; x++)
            {
                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.Add(new ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
                {
                    ID = -1,
                    IDChave = -1,
                    Descricao = item.AtividadeSeletor.Valor.ToString(),
                    Situacao = TZ.TXT_PENDENTE().ToUpperInvariant(),
                    Atividade = item.Atividade,
                    Datahora = null,
                });
            }

            // An activity with no records and nothing pending still gets one "optional"
            // placeholder so the list is never empty. Total is forced to 1 to count that row,
            // while done stays 0.
            if (Pendentes == 0 && listAtividades.Count == 0)
            {
                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem.Add(new ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
                {
                    ID = -1,
                    IDChave = -1,
                    Descricao = item.AtividadeSeletor.Valor.ToString(),
                    Situacao = TZ.TXT_OPCIONAL().ToUpperInvariant(),
                    Atividade = item.Atividade,
                    Datahora = null,
                });

                Total = 1;
                Pendentes = 0;
            }

            view.FindViewById<TextView>(Resource.Id.textRealizadosFluxoAcompanhamentoAtividade).Text = TZ.TXT_FLUXODEATIVIDADE_REALIZADAS() + ": " + Realizados.ToString();
            view.FindViewById<TextView>(Resource.Id.textNaoRealizadosFluxoAcompanhamentoAtividade).Text = TZ.TXT_FLUXODEATIVIDADE_PENDENTES() + ": " + Pendentes.ToString();
            view.FindViewById<TextView>(Resource.Id.textTotalFluxoAcompanhamentoAtividade).Text = TZ.TXT_FLUXODEATIVIDADE_TOTAL() + ": " + Total.ToString();
            view.FindViewById<TextView>(Resource.Id.textTituloAcompanhamentoAtivdade).Text = item.AtividadeSeletor.Valor.ToString();            

            var lvLista = view.FindViewById<ListView>(Resource.Id.lvLista);
            // The list adapter receives the listing list built above for this page.
            lvLista.Adapter = new FluxoDeAtividadeAcompanhamentoAtividadeListagemAdapter(context, ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem);

            // The view is added to the pager container and also returned, which is what
            // IsViewFromObject and DestroyItem rely on.
            convertView.AddView(view);
            
            // A tap opens the tapped row's record by its IDChave; placeholder rows carry -1, which
            // opens a new record.
            lvLista.ItemClick += async delegate (object sender, AdapterView.ItemClickEventArgs e)
            {
                var atividade = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>();

                // On a closed follow-up the user is asked to reopen it. Accepting reopens it and
                // opens the row whatever its kind.
                if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Encerrado)
                {
                    EventHandler<Android.Content.DialogClickEventArgs> processarSim = async delegate
                    {
                        var fluxoBo = new FluxoDeAtividadeAcompanhamentoBO();
                        await fluxoBo.ReabrirAsync(FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento);
                        AbreTelaAtividade(item, atividade.IDChave);

                    };

                    // If the user declines reopening, existing rows still open (read from a
                    // closed workflow), but the pending and optional placeholders do not, since
                    // they would only start a new record.
                    EventHandler<Android.Content.DialogClickEventArgs> processarNao = async delegate
                    {
                        if (atividade.Situacao != TZ.TXT_OPCIONAL().ToUpperInvariant() && atividade.IDChave != -1)
                        {
                            AbreTelaAtividade(item, atividade.IDChave);
                        }
                    };

                    await context.abreConfirmacaoAsync(Resource.String.atencao, Drarator.Commom.TZ.TXT_FLUXODEATIVIDADE_MSG_REABRIR, processarSim, processarNao);
                }
                else
                {
                    AbreTelaAtividade(item, atividade.IDChave);
                }
            };
            
            return view;
        }        

        /// <summary>
        /// Returns the step activity's ID as text for the given position, not its display name.
        /// </summary>
        public string GetHeaderTitle(int position)
        {
            return listaFluxoDeAtividadeEtapaAtividade[position].IDFluxoDeAtividadeEtapaAtividade.ToString();
        }

        /// <summary>
        /// Chooses the table and key column for the step's activity type and loads its records for
        /// this follow-up, step and planting. Each loaded record is then stamped with the localized
        /// activity name and the activity type, which the listing rows and AbreTelaAtividade use.
        /// An activity type with no case here leaves listAtividades unchanged.
        /// </summary>
        void PreencheListaAtividades(FluxoDeAtividadeEtapaAtividade item)
        {
            // The progress dialog is dismissed in the finally block, so it closes whether the load
            // succeeds or throws.
            var carregando = new TransparentProgressDialog(context, Resource.Animation.abc_fade_in);
            carregando.Show();
            try
            {
                switch (item.Atividade)
                {
                    case FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:
                        {
                            //Filtar Dados 
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            // The table and key-column names are passed as strings, so each case
                            // must match an existing table and its column.
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento, "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO","IDPLANTIO", item.IDFluxoDeAtividadeEtapa, this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_PLANTIO();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Plantio;
                            }
                        }
                        break;

                    case FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio:
                        {
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,"FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO", "IDPREPLANTIO", item.IDFluxoDeAtividadeEtapa, this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_PREPLANTIO();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio;
                            }
                        }
                        break;

                    case FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:
                        {
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,"FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA", item.IDFluxoDeAtividadeEtapa, this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_VISTORIA();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria;
                            }
                        }
                        break;
                        
                    case FluxoDeAtividadeEtapaAtividadeAtividade.Ocorrencia:
                        {
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,"FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA", "IDOCORRENCIAIDENTIFICADA", item.IDFluxoDeAtividadeEtapa,this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_OCORRENCIA();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Ocorrencia;
                            }
                        }
                        break;

                    case FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao:
                        {
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,"FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO", "IDRECOMENDACAO", item.IDFluxoDeAtividadeEtapa, this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_RECOMENDACAO();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao;
                            }
                        }
                        break;

                    case FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:
                        {
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,"FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA", item.IDFluxoDeAtividadeEtapa, this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_COLHEITA();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Colheita;
                            }
                        }
                        break;

                    case FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:
                        {
                            var dados = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            this.listAtividades = dados.GetListPorAtividade(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,"FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO", item.IDFluxoDeAtividadeEtapa, this.IDPlantio);
                            foreach (var atividade in this.listAtividades)
                            {
                                atividade.Descricao = TZ.TXT_SERVICO();
                                atividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento;
                            }
                        }
                        break;                    
                }
            }
            catch (RegraNegocioException ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Top);
            }
            finally {
                carregando.Dismiss();
            }
        }

        /// <summary>
        /// Removes the page view that InstantiateItem added, using the pager as its container.
        /// </summary>
        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            container.JavaCast<Android.Support.V4.View.ViewPager>().RemoveView((view as View));
        }

        /// <summary>
        /// A page's key object is its own view, since InstantiateItem returns the view it added.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return (view == obj);
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // Sets AtividadeAtual to the activity before this position, or to the first one at
            // position 0; for example, titling position 2 sets it to element 1. The title itself
            // is always this position's selector text.
            AtividadeAtual = (position == 0 ? AtividadeAtual = listaFluxoDeAtividadeEtapaAtividade[position] : listaFluxoDeAtividadeEtapaAtividade[position - 1]);
            return new Java.Lang.String(listaFluxoDeAtividadeEtapaAtividade[position].AtividadeSeletor.Valor.ToString());
        }

        /// <summary>
        /// Starts the screen for the step's activity type. A null IDChave is sent as -1, the same
        /// value placeholder rows carry, so both open a new record. The extra key names differ in
        /// case from type to type and must match what each target screen reads.
        /// </summary>
        private void AbreTelaAtividade(FluxoDeAtividadeEtapaAtividade item, long? IDChave = null)
        {
            Intent sendIntent = new Intent();

            switch (item.Atividade)
            {
                case FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:
                    sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.plantio.PlantioActivity));
                    sendIntent.PutExtra("idPlantio", IDChave ?? -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio:
                    sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.preplantio.PrePlantioActivity));
                    sendIntent.PutExtra("IDPrePlantio", IDChave ?? -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:
                    sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.vistoria.VistoriaActivity));
                    sendIntent.PutExtra("idVistoria", IDChave ?? -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Ocorrencia:
                    sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.ocorrenciaidentificada.OcorrenciaIdentificadaActivity));
                    sendIntent.PutExtra("idOcorrenciaIdentificada", IDChave ?? -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao:
                    sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.recomendacao.RecomendacaoActivity));
                    // Recomendacao receives the partner ID as a string, with 0 when it is null.
                    // ServicoAtendimento below receives it as a long, with -1 when it is null.
                    sendIntent.PutExtra("idParceiro", IDParceiro.GetValueOrDefault().ToString());
                    sendIntent.PutExtra("idRecomendacao", IDChave ?? -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:
                    sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.colheita.ColheitaActivity));
                    sendIntent.PutExtra("idColheita", IDChave ?? -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:
                    // For services, a key of -1 (or none) starts the screen that creates a
                    // service, and a real key starts the edit screen. EmFluxo tells either screen
                    // it was opened from a workflow.
                    if ((IDChave ?? -1) == -1)
                    {
                        sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.servicoatendimento.ServicoAtendimentoActivity));
                    }
                    else
                    {
                        sendIntent = new Intent(context, typeof(global::com.pelnedex.crm.activities.servicoatendimento.EditarServicoAtendimentoActivity));
                    }
                   
                    sendIntent.PutExtra("EmFluxo",true);
                    sendIntent.PutExtra("idParceiro", IDParceiro ?? -1);                    
                    sendIntent.PutExtra("idServicoAtendimento", IDChave ?? -1);
                    break;                
            }

            // The planting ID is sent only when it has a value, so with the constructor default it
            // goes out as -1.
            if (IDPlantio.HasValue)
            {
                sendIntent.PutExtra("IDPlantio", IDPlantio.Value);
            }

            // Every screen gets the step and follow-up IDs so that a record saved there can be
            // linked back to this workflow.
            sendIntent.PutExtra("IDFluxoDeAtividadeEtapa", item.IDFluxoDeAtividadeEtapa);
            sendIntent.PutExtra("IDFluxoDeAtividadeAcompanhamento", ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento);
                        
            // The intent is started with a request code of 0 and no extra options.
            DroidUtils.AbreActivity(sendIntent, 0, null);
        }
    }

}
