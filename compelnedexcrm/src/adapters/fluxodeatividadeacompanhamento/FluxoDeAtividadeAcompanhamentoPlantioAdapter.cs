/*
 * Builds the ViewPager pages of a crop-activity tracking flow, with one page for each kept step:
 * planting, pre-planting, service and, for a perennial crop, inspection. The constructor filters
 * and orders the step list held in the shared container. InstantiateItem then loads the recorded
 * rows for the page's activity through PreencheListaAreasPLantio. It pads those rows with pending
 * or optional placeholders up to the step's minimum, shows done, pending and total counts, and
 * binds a listing adapter. The add button and row taps go through AbreTelaAtividade, which picks
 * the target screen and its extras, after offering to reopen a closed flow.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM;
using Android.Support.V4.View;
using Java.Lang;
using System.Collections.Generic;
using CRM.Entidades;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.activities.plantio;
using com.pelnedex.crm.activities.login;
using com.pelnedex.crm.utils;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using CRM.Regras.regras;
using com.pelnedex.crm.utils.componentes;
using CRM.Regras.exception;
using Drarator.Commom;
using Refractored.Controls;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using com.pelnedex.crm.activities.preplantio;
using Android.Support.V4.Content;
using com.pelnedex.crm.activities.servicoatendimento;
using com.pelnedex.crm.activities.vistoria;

namespace com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// Pager adapter whose pages are the step activities; the per-kind row lists below are fields,
    /// so every page of the same kind shares and reloads them.
    /// </summary>
    class FluxoDeAtividadeAcompanhamentoPlantioAdapter : PagerAdapter
    {
        /// <summary>
        /// Hosting activity; used for the confirmation dialog, the progress dialog, typefaces and
        /// as the Intent context.
        /// </summary>
        FluxoDeAtividadeAcompanhamentoPlantioActivity context;
        /// <summary>
        /// Pages in display order, fixed by the constructor; Count, GetHeaderTitle,
        /// GetPageTitleFormatted and InstantiateItem all index into it by position.
        /// </summary>
        List<FluxoDeAtividadeEtapaAtividade> listaFluxoDeAtividadeEtapaAtividade;
        /// <summary>
        /// Planting areas loaded by the most recently built page whose activity is not
        /// pre-planting, service or inspection; replaced, not appended, on each load.
        /// </summary>
        List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> listAreasPlantio = new List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
        List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> listPrePlantio = new List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
        List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> listServico = new List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
        /// <summary>
        /// Rows for pre-planting, service and inspection pages. Each list is replaced when a page
        /// of its kind loads, then padded in place with placeholder rows, and the same list object
        /// is handed to that page's listing adapter.
        /// </summary>
        List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> listVistoria = new List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();
        /// <summary>
        /// Container passed to the constructor; its step list is rewritten there, and its area
        /// listing is reset and refilled on every page build.
        /// </summary>
        private ContainerFluxoDeAtividadeAcompanhamentoAtividade ContainerFluxoDeAtividadeAcompanhamentoAtividade;

        /// <summary>
        /// Written only by GetPageTitleFormatted.
        /// </summary>
        private FluxoDeAtividadeEtapaAtividade AtividadeAtual = new FluxoDeAtividadeEtapaAtividade();

        /// <summary>
        /// With any planting step, keeps planting, pre-planting and service steps, plus inspection
        /// for a perennial crop. Without one, keeps pre-planting and service steps and appends the
        /// first remaining step, if any. The container's own list is overwritten, so the caller's
        /// object ends up holding the filtered list.
        /// </summary>
        public FluxoDeAtividadeAcompanhamentoPlantioAdapter(FluxoDeAtividadeAcompanhamentoPlantioActivity context, ContainerFluxoDeAtividadeAcompanhamentoAtividade ContainerFluxoDeAtividadeAcompanhamentoAtividade)
        {

            this.context = context;
            if (ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.Where(x => x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Plantio).ToList().Count() > 0)
            {
                if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.SafraEntidade.CulturaEntidade.Perene)
                {
                    // The descending sort by activity only settles ties, because the list is
                    // re-sorted by Ordem below and LINQ's OrderBy is stable.
                    ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade = ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.Where(x => x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Plantio || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria).OrderByDescending(x => x.Atividade).ToList();
                }
                else
                    ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade = ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.Where(x => x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Plantio || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento).OrderByDescending(x => x.Atividade).ToList();
            }
            else
            {
                //Incluir ordenação para aparecer sempre primeiro pré plantio, pois estava aparecendo em último.
                var listPrePlantio = ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.Where(a => a.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio || a.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento).ToList();
                // Steps of any other activity; only the first of them is kept, after the
                // pre-planting and service steps.
                var ListBacterinha = ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.Where(a => a.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio && a.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento).ToList();
                if (ListBacterinha.Count > 0)
                {
                    listPrePlantio.Add(ListBacterinha[0]);
                }
                // A new list replaces the container's step list, so only the kept steps remain
                // there.
                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade = new List<FluxoDeAtividadeEtapaAtividade>();
                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.AddRange(listPrePlantio);
            }

            // Final page order by Ordem; steps with equal Ordem keep the order built above.
            // Example: pre-planting with Ordem 1 and planting with Ordem 2 put the pre-planting
            // page first.
            listaFluxoDeAtividadeEtapaAtividade = ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.OrderBy(x => x.Ordem).ToList();
            this.ContainerFluxoDeAtividadeAcompanhamentoAtividade = ContainerFluxoDeAtividadeAcompanhamentoAtividade;
        }

        /// <summary>
        /// One page per kept step.
        /// </summary>
        public override int Count
        {
            get { return listaFluxoDeAtividadeEtapaAtividade.Count; }
        }

        /// <summary>
        /// Builds the page for position, adds it to the pager container and returns the same view
        /// as the page key, which IsViewFromObject compares by reference. Every call reloads rows
        /// from storage, so a page rebuilt after paging away shows fresh data plus newly generated
        /// placeholders.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup convertView, int position)
        {
            var item = listaFluxoDeAtividadeEtapaAtividade[position];
            // Pending, done and total counts shown on the page; pending also sets how many
            // placeholder rows are added.
            decimal quantidadeAtividades = 0;
            decimal quantidadeAtividadesCumpridas = 0;
            decimal total = 0;
            // Reset on each build so planting rows from an earlier page don't pile up in the
            // container's listing.
            ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem = new List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>();

            View view = LayoutInflater.From(convertView.Context).Inflate(Resource.Layout.detalhe_fluxo_atividade_acompanhamento_plantio, convertView, false);


            TableRow cabecalhoLista = view.FindViewById<TableRow>(Resource.Id.cabecalho_tile);

            view.FindViewById<TextView>(Resource.Id.txtParceiro).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Parceiro;
            view.FindViewById<TextView>(Resource.Id.txtCultura).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Safra;
            view.FindViewById<TextView>(Resource.Id.txtPropriedade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Propriedade;
            view.FindViewById<TextView>(Resource.Id.txtTalhao).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.Talhao;
            // Empty when the area is null; otherwise the area label, the value with two decimals
            // in the current culture and an "HA" suffix, e.g. 12.5 gives "12.50HA" under en-US
            // formatting.
            view.FindViewById<TextView>(Resource.Id.txtAreaPropriedade).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaPropriedade == null ? string.Empty : TZ.TXT_AREA() + " " + ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaPropriedade.Value.ToString("N2") + "HA";
            view.FindViewById<TextView>(Resource.Id.txtTalhaoArea).Text = ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaTalhao == null ? string.Empty : TZ.TXT_AREA() + " " + ContainerFluxoDeAtividadeAcompanhamentoAtividade.AreaTalhao.Value.ToString("N2") + "HA";

            TextView btndownload = view.FindViewById<TextView>(Resource.Id.btndownload);

            // The button text is an icon glyph, shown by the icon font set on the next line.
            btndownload.Text = FAUtil.GetCheatSheet("plus-square");
            btndownload.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
            btndownload.SetTextColor(Color.ParseColor("#4f853d"));
            btndownload.SetTextSize(Android.Util.ComplexUnitType.Pt, 16);

            // Opens the screen for a new entry: the row passed carries only Atividade, so its ids
            // are null and AbreTelaAtividade takes the new-record branch for that activity.
            btndownload.Click += async delegate
            {
                // A closed flow must be reopened first; reopening runs only when the user
                // confirms, and the cancel callback does nothing.
                if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Fechado)
                {
                    await context.abreConfirmacaoAsync(Resource.String.atencao, "Este fluxo está finalizado. Para editar é necessário reabrí-lo. Confirma a reabertura?", async (object s1, DialogClickEventArgs e1) =>
                    {
                        // The screen opens only after the reopen call completes; if it throws, no
                        // screen opens.
                        await new FluxoDeAtividadeAcompanhamentoBO().ReabrirAsync(FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento);
                        ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem itemTela = new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem();
                        itemTela.Atividade = item.Atividade;
                        AbreTelaAtividade(itemTela, item.IDFluxoDeAtividadeEtapa);
                    }, (s1, e1) =>
                    {

                    });
                }

                else
                {
                    ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem itemTela = new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem();
                    itemTela.Atividade = item.Atividade;
                    AbreTelaAtividade(itemTela, item.IDFluxoDeAtividadeEtapa);
                }
            };

            // One dot per page, the current one gray and the rest light gray; e.g. 3 pages at
            // position 1 give light, gray, light.
            TextView[] paginacao_dot = new TextView[listaFluxoDeAtividadeEtapaAtividade.Count];
            for (int i = 0; i < paginacao_dot.Length; i++)
            {
                paginacao_dot[i] = new TextView(context);

                if (i == position)
                    paginacao_dot[i].SetTextColor(Color.Gray);
                else
                    paginacao_dot[i].SetTextColor(Color.LightGray);

                //Define o ícone "bolinha"
                paginacao_dot[i].Text = FAUtil.GetCheatSheet("circle");
                paginacao_dot[i].SetTypeface(Typefaces.get(context, "fonts/font-awesome-5-free-solid-900.otf"), TypefaceStyle.Normal);
                paginacao_dot[i].TextAlignment = TextAlignment.Center;
                paginacao_dot[i].Gravity = GravityFlags.Center;
                paginacao_dot[i].SetBackgroundColor(Color.Transparent);
                paginacao_dot[i].SetPadding(2, 0, 2, 0);
                paginacao_dot[i].TextSize = 10;

                // The dot container is looked up on each pass; every dot is added to the same
                // centered LinearLayout.
                view.FindViewById<LinearLayout>(Resource.Id.paginacao_dot).SetGravity(GravityFlags.Center);
                view.FindViewById<LinearLayout>(Resource.Id.paginacao_dot).AddView(paginacao_dot[i]);
            }
            //Popula a lista de areas de plantio
            PreencheListaAreasPLantio(item);

            // For a planting page this is the number of areas just loaded; pre-planting, service
            // and perennial inspection pages replace it further down.
            quantidadeAtividadesCumpridas = listAreasPlantio.Count;
            //Define quantidade mínima desejada e gera quantidades pendentes
            // (Diferença entre mínima desejada e quantidade cumprida)
            if (item.Obrigatorio)
            {
                //Regerar para as atividades que tivermos quantidade válida
                if (item.QuantidadeMinima < quantidadeAtividadesCumpridas)
                    quantidadeAtividades = 0;
                else
                {
                    // Example: minimum 3 with 1 area done gives 2 pending and a total of 3;
                    // minimum 2 with 5 done takes the branch above and gives 0; equal counts also
                    // give 0 here.
                    quantidadeAtividades = (decimal)(item.QuantidadeMinima - quantidadeAtividadesCumpridas);
                }
            }
            else
                quantidadeAtividades = 0;

            // When nothing is required and nothing is done, one pending slot is forced so the
            // planting list shows a single placeholder row.
            if (quantidadeAtividades == 0 && quantidadeAtividadesCumpridas == 0)
                quantidadeAtividades = 1;

            total = quantidadeAtividades + quantidadeAtividadesCumpridas;

            // The header row is shown when the step list has any of the four activity kinds, or
            // when no planting areas were loaded; otherwise it is hidden.
            if (ContainerFluxoDeAtividadeAcompanhamentoAtividade.listFluxoDeAtividadeEtapaAtividade.Any(x => x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Plantio || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento || x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria) || listAreasPlantio.Count == 0)
            {
                cabecalhoLista.Visibility = ViewStates.Visible;
            }
            else
            {
                cabecalhoLista.Visibility = ViewStates.Gone;
            }

            //Monta a lista de atividades realizadas e pendentes
            int quantidadeAtividade = 0;
            // Each loaded area becomes a planting row labelled by its 1-based position, e.g. the
            // third area reads "Área de plantio 3".
            foreach (ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem areaplantio in listAreasPlantio)
            {
                quantidadeAtividade += 1;

                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                {
                    IDFluxoDeAtividadeAcompanhamento = areaplantio.IDFluxoDeAtividadeAcompanhamento,
                    IDPlantio = areaplantio.IDPlantio,
                    AreaPlantio = areaplantio.AreaPlantio,
                    Cultivar = areaplantio.Cultivar,
                    IDTalhao = areaplantio.IDTalhao,
					Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Plantio,
					Descricao = $"Área de plantio {quantidadeAtividade}"

				});
            }
            // Pending planting placeholders carry IDPlantio -1, which AbreTelaAtividade treats as
            // a new planting, and the pending text in place of a cultivar.
            for (int i = 0; i < quantidadeAtividades; i++)
            {
                ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                {
                    IDFluxoDeAtividadeAcompanhamento = ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento,
                    IDPlantio = -1,
                    AreaPlantio = null,
                    Cultivar = TZ.TXT_PENDENTE(),
                    IDTalhao = null,
                    Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Plantio
                });
            }

            //Adiciona as novas atividades pendentes e salvo coringas. 
            if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio || item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento || item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
            {
                // For these kinds the counts are recomputed from the page's own list; a step that
                // is not mandatory keeps zero pending.
                quantidadeAtividades = 0;
                total = 0;

                if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio)
                    quantidadeAtividadesCumpridas = listPrePlantio.Count;

                if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento)
                    quantidadeAtividadesCumpridas = listServico.Count;

                // A perennial crop's inspection step is forced to mandatory, with a minimum of at
                // least 1. The values are written onto the step object itself, so they persist for
                // later builds of this page.
                if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.SafraEntidade.CulturaEntidade.Perene)
                    if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
                    {
                        quantidadeAtividadesCumpridas = listVistoria.Count;
                        item.Obrigatorio = true;
                        item.QuantidadeMinima = (item.QuantidadeMinima == null || item.QuantidadeMinima == 0) ? 1 : item.QuantidadeMinima;

                    }

                if (item.Obrigatorio)
                {
                    //Regerar para as atividades que tivermos quantidade válida
                    if (item.QuantidadeMinima < quantidadeAtividadesCumpridas)
                        quantidadeAtividades = 0;
                    else
                    {
                        // Same rule as for planting: minimum 2 with 0 done gives 2 pending rows.
                        quantidadeAtividades = (decimal)(item.QuantidadeMinima - quantidadeAtividadesCumpridas);
                    }
                }

                //Verifico se existe o coringa
                total = quantidadeAtividades + quantidadeAtividadesCumpridas;

                if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio)
                {
                    // Pending pre-planting rows carry ID and IDChave -1 and the step's label, so
                    // opening one starts a new record.
                    for (var i = 0; i < quantidadeAtividades; i++)
                    {
                        listPrePlantio.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                        {
                            ID = -1,
                            IDChave = -1,
                            Descricao = item.AtividadeSeletor.Valor.ToString(),
                            Situacao = TZ.TXT_PENDENTE().ToUpperInvariant(),
                            Atividade = item.Atividade,
                            Datahora = null,

                        });
                    }
                    // When nothing is required and nothing is recorded, one optional row is added
                    // and the counts read 1 pending of 1 total. Example: a non-mandatory
                    // pre-planting step with no records shows 0 done, 1 pending, 1 total.
                    if (quantidadeAtividades == 0 && listPrePlantio.Count == 0)
                    {
                        listPrePlantio.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                        {
                            ID = -1,
                            IDChave = -1,
                            Descricao = item.AtividadeSeletor.Valor.ToString(),
                            Situacao = TZ.TXT_OPCIONAL().ToUpperInvariant(),
                            Atividade = item.Atividade,
                            Datahora = null,
                        });
                        total = 1;
                        quantidadeAtividades = 1;
                    }
                }
                if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento)
                {
                    // Pending service rows follow the pre-planting rule; IDChave -1 makes
                    // AbreTelaAtividade open the new-service screen.
                    for (var i = 0; i < quantidadeAtividades; i++)
                    {
                        listServico.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                        {
                            ID = -1,
                            IDChave = -1,
                            Descricao = item.AtividadeSeletor.Valor.ToString(),
                            Situacao = TZ.TXT_PENDENTE().ToUpperInvariant(),
                            Atividade = item.Atividade,
                            Datahora = null,

                        });
                    }
                    // Same single optional row for a service step with nothing required and
                    // nothing recorded.
                    if (quantidadeAtividades == 0 && listServico.Count == 0)
                    {
                        listServico.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                        {
                            ID = -1,
                            IDChave = -1,
                            Descricao = item.AtividadeSeletor.Valor.ToString(),
                            Situacao = TZ.TXT_OPCIONAL().ToUpperInvariant(),
                            Atividade = item.Atividade,
                            Datahora = null,
                        });
                        total = 1;
                        quantidadeAtividades = 1;
                    }

                }
                if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.SafraEntidade.CulturaEntidade.Perene)
                    if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
                    {
                        // Inspection placeholders are built only for a perennial crop, matching
                        // the branch that loads and forces the minimum above.
                        for (var i = 0; i < quantidadeAtividades; i++)
                        {
                            listVistoria.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                            {
                                ID = -1,
                                IDChave = -1,
                                Descricao = item.AtividadeSeletor.Valor.ToString(),
                                Situacao = TZ.TXT_PENDENTE().ToUpperInvariant(),
                                Atividade = item.Atividade,
                                Datahora = null
                            });
                        }

                        // Because the minimum was forced to at least 1, this optional row appears
                        // only when a minimum no greater than the records already leaves zero
                        // pending and the list is still empty.
                        if (quantidadeAtividades == 0 && listVistoria.Count == 0)
                        {
                            listVistoria.Add(new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem
                            {
                                ID = -1,
                                IDChave = -1,
                                Descricao = item.AtividadeSeletor.Valor.ToString(),
                                Situacao = TZ.TXT_OPCIONAL().ToUpperInvariant(),
                                Atividade = item.Atividade,
                                Datahora = null,
                            });
                            total = 1;
                            quantidadeAtividades = 1;
                        }
                    }

            }
            // Done, pending and total counts come from the branch that ran last for this page's
            // activity.
            view.FindViewById<TextView>(Resource.Id.txtRealizada).Text = TZ.TXT_FLUXODEATIVIDADE_REALIZADAS() + ": " + quantidadeAtividadesCumpridas.ToString();
            view.FindViewById<TextView>(Resource.Id.txtPendente).Text = TZ.TXT_FLUXODEATIVIDADE_PENDENTES() + ": " + quantidadeAtividades.ToString();
            view.FindViewById<TextView>(Resource.Id.txtTotal).Text = TZ.TXT_FLUXODEATIVIDADE_TOTAL() + ": " + total.ToString();

            // Planting and any other kind are titled with the planting enum description; the other
            // three kinds use the step's own label.
            view.FindViewById<TextView>(Resource.Id.txtTitulo).Text = (item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio && item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento && item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria) ? FluxoDeAtividadeEtapaAtividadeAtividade.Plantio.GetEnumDescription() : item.AtividadeSeletor.Valor.ToString();
            ListView listView = view.FindViewById<ListView>(Resource.Id.listViewFluxoDeAtividadeAcompanhamentoPlantio);
            // Pre-planting, service and perennial inspection pages list their own row lists; other
            // kinds list the container's area listing. A non-perennial inspection page gets no
            // adapter from these branches.
            if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio)
            {
                listView.Adapter = new FluxoDeAtividadeAcompanhamentoPlantioListagemAdapter(context, listPrePlantio, item.Atividade);
            }
            if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento)
            {
                listView.Adapter = new FluxoDeAtividadeAcompanhamentoPlantioListagemAdapter(context, listServico, item.Atividade);
            }
            if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.SafraEntidade.CulturaEntidade.Perene)
                if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
                {
                    listView.Adapter = new FluxoDeAtividadeAcompanhamentoPlantioListagemAdapter(context, listVistoria, item.Atividade);
                }
            if (item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento && item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio && item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
            {
                listView.Adapter = new FluxoDeAtividadeAcompanhamentoPlantioListagemAdapter(context, ContainerFluxoDeAtividadeAcompanhamentoAtividade.listaContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem, item.Atividade);
            }

            // Required by PagerAdapter: the page view must be added to the container before it is
            // returned.
            convertView.AddView(view);

            //Define evento da lista caso não tenha sido preenchido ainda
            listView.ItemClick += async (sender, e) =>
            {
                // On a planting page a tap acts only when pending rows exist; other kinds always
                // respond. quantidadeAtividades is captured by the closure, so its final value for
                // this page decides.
                if (quantidadeAtividades != 0 || item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.Plantio)
                {
                    // The tapped row is read back from the list and opened for the page's
                    // activity. Rows without a record id open a form for a new entry.
                    ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem itemTela = ObjectTypeHelper.Cast<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>(e.Parent.GetItemAtPosition(e.Position));

                    // The row is forced to the page's activity, so AbreTelaAtividade routes by
                    // page; the row's Descricao becomes the DescricaoEtapa extra.
                    itemTela.Atividade = item.Atividade;

                    if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Fechado)
                    {
                        await context.abreConfirmacaoAsync(Resource.String.atencao, "Este fluxo está finalizado. Para editar é necessário reabrí-lo. Confirma a reabertura?", async (object s1, DialogClickEventArgs e1) =>
                        {

                            await new FluxoDeAtividadeAcompanhamentoBO().ReabrirAsync(FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento);
                            // Same reopen-then-open order as the add button, but with the tapped
                            // row and its ids.
                            AbreTelaAtividade(itemTela, item.IDFluxoDeAtividadeEtapa);
                        }, (s1, e1) =>
                        {

                        });
                    }

                    else
                    {
                        AbreTelaAtividade(itemTela, item.IDFluxoDeAtividadeEtapa);
                    }
                }
            };
            // A long press goes to abrePlantio whatever the flow's state or pending count.
            listView.ItemLongClick += (sender, e) =>
            {
                var obj = e.Parent.GetItemAtPosition(e.Position);
                abrePlantio(item, obj);
            };


            return view;
        }

        /// <summary>
        /// Opens PlantioActivity for a row whose IDPlantio has a value, passing it under the key
        /// "idPlantio"; rows with a null IDPlantio do nothing. Planting placeholders hold -1, which
        /// has a value, so they open with -1.
        /// </summary>
        private void abrePlantio(FluxoDeAtividadeEtapaAtividade item, Java.Lang.Object obj)
        {
            var itemListagem = ObjectTypeHelper.Cast<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>(obj);
            if (itemListagem.IDPlantio.HasValue)
            {
                Intent intent = new Intent();
                intent = new Intent(context, typeof(PlantioActivity));
                intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento);
                intent.PutExtra("IDFluxoDeAtividadeEtapa", item.IDFluxoDeAtividadeEtapa);
                intent.PutExtra("idPlantio", itemListagem.IDPlantio.Value);
                DroidUtils.AbreActivity(intent);
            }
        }

        public string GetHeaderTitle(int position)
        {
            // Returns the page's step activity id as text, not its label.
            return listaFluxoDeAtividadeEtapaAtividade[position].IDFluxoDeAtividadeEtapaAtividade.ToString();
        }


        /// <summary>
        /// Loads rows for the page's activity synchronously while a progress dialog shows. Planting
        /// and any unlisted kind load areas by flow id. The other three kinds load by flow and step
        /// id and get their Descricao and Atividade overwritten. A RegraNegocioException is shown
        /// as a message and leaves the previous list in place; other exceptions propagate after the
        /// dialog closes.
        /// </summary>
        private void PreencheListaAreasPLantio(FluxoDeAtividadeEtapaAtividade item)
        {
            TransparentProgressDialog loading = new TransparentProgressDialog(context, Resource.Drawable.loader);
            loading.Show();
            try
            {
                if (item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio && item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento && item.Atividade != FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
                {
                    listAreasPlantio = new FluxoDeAtividadeAcompanhamentoAtividadeBO().GetListAreasPlantio(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento);

                }
                else
                {
                    if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento)
                    {
                        //Populo a lista de serviço outras atividades
                        listServico = new FluxoDeAtividadeAcompanhamentoAtividadeBO().GetListServico(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento, item.IDFluxoDeAtividadeEtapa);
                        foreach (ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem areaplantio in listServico)
                        {
                            // Service rows are relabelled and tagged here, so the listing and
                            // AbreTelaAtividade see the service activity regardless of stored
                            // values.
                            areaplantio.Descricao = TZ.TXT_SERVICO();
                            areaplantio.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento;
                        }
                    }
                    if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio)
                    {
                        //Popula a lista de pré plantio
                        listPrePlantio = new FluxoDeAtividadeAcompanhamentoAtividadeBO().GetListPrePlantio(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento, item.IDFluxoDeAtividadeEtapa);
                        foreach (ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem areaplantio in listPrePlantio)
                        {
                            // Pre-planting rows get the same relabelling and tagging.
                            areaplantio.Descricao = TZ.TXT_PREPLANTIO();
                            areaplantio.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio;
                        }
                    }
                    if (item.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria)
                    {
                        //Popula a lista de Vistoria
                        listVistoria = new FluxoDeAtividadeAcompanhamentoAtividadeBO().GetListVistoria(ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento, item.IDFluxoDeAtividadeEtapa);
                        foreach (ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem areaplantio in listVistoria)
                        {
                            // Inspection rows get the same relabelling and tagging.
                            areaplantio.Descricao = TZ.TXT_VISTORIA();
                            areaplantio.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria;
                        }
                    }
                }
            }
            catch (RegraNegocioException e)
            {
                DCUtils.MostraMensagem(e.Message);
            }
            finally
            {
                // Dismissed in finally so the dialog closes on success and on any exception.
                loading.Dismiss();
            }

        }
        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            // Removes the view that InstantiateItem returned as this page's key.
            container.JavaCast<ViewPager>().RemoveView(view as View);
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            // Reference equality works because InstantiateItem returns the page view itself as the
            // key.
            return view == obj;
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // Position 0 stores its own step; any other position stores the previous one, e.g.
            // position 2 stores the step at index 1. The returned title is the page's own label.
            AtividadeAtual = position == 0 ? AtividadeAtual = listaFluxoDeAtividadeEtapaAtividade[position] : listaFluxoDeAtividadeEtapaAtividade[position - 1];

            return new Java.Lang.String(listaFluxoDeAtividadeEtapaAtividade[position].AtividadeSeletor.Valor.ToString());
        }

        /// <summary>
        /// Chooses the screen for a row from its activity and ids, then adds the flow id, step id
        /// and Descricao extras common to all cases. IDEtapa must have a value, because reading
        /// Value on an empty nullable throws.
        /// </summary>
        void AbreTelaAtividade(ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem item, long? IDEtapa = null)
        {
            Intent intent = new Intent();

            switch (item.Atividade)

            {
                case FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:

                    // A null or -1 IDPlantio means a new planting, so no planting id is passed.
                    if (item.IDPlantio == null || item.IDPlantio == -1)
                    {
                        intent = new Intent(context, typeof(PlantioActivity));
                    }
                    else
                    {
                        // For a perennial crop an existing planting opens PlantioActivity
                        // directly; break leaves the switch, and the common extras below are still
                        // added.
                        if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento.SafraEntidade.CulturaEntidade.Perene)
                        {
                            if (item.IDPlantio != null)
                            {
                                intent = new Intent(context, typeof(PlantioActivity));
                                intent.PutExtra("IDPlantio", item.IDPlantio != null ? item.IDPlantio.Value : -1);
                                break;
                            }
                        }

                        // Otherwise the tracking activity screen opens with the row's cultivar,
                        // area and planting id.
                        intent = new Intent(context, typeof(FluxoDeAtividadeAcompanhamentoAtividadeActivity));
                        intent.PutExtra("UsaTalhao", true);
                        intent.PutExtra("Cultivar", item.Cultivar);
                        intent.PutExtra("AreaCultivar", item.AreaPlantio);
                        if (item.IDPlantio != null)
                        {
                            intent.PutExtra("IDPlantio", item.IDPlantio.Value);
                        }
                    }
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio:

                    intent = new Intent(context, typeof(PrePlantioActivity));
                    // -1 when IDChave is null; placeholder rows also carry -1, so both open a new
                    // record.
                    intent.PutExtra("IDPrePlantio", item.IDChave != null ? item.IDChave.Value : -1);
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:

                    // A null or -1 IDChave both mean a new service record; any other id opens the
                    // edit screen.
                    if (((item.IDChave == null ? -1 : item.IDChave)) == -1)
                        intent = new Intent(context, typeof(ServicoAtendimentoActivity));
                    else
                        intent = new Intent(context, typeof(EditarServicoAtendimentoActivity));

                    intent.PutExtra("EmFluxo", true);
                    // Partner id from the container, or -1 when it has none.
                    intent.PutExtra("idParceiro", ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDParceiro != null ? ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDParceiro.Value : -1);
                    intent.PutExtra("idServicoAtendimento", item.IDChave != null ? item.IDChave.Value : -1);

                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:

                    // A null or -1 IDChave opens a new perennial inspection.
                    if (item.IDChave == null || item.IDChave == -1)
                    {
                        intent = new Intent(context, typeof(VistoriaActivity));
                        intent.PutExtra("VistoriaPerene", true);
                        break;
                    }

                    // An existing inspection opens the tracking activity screen with its cultivar,
                    // area and inspection id.
                    intent = new Intent(context, typeof(FluxoDeAtividadeAcompanhamentoAtividadeActivity));
                    intent.PutExtra("UsaTalhao", true);
                    intent.PutExtra("Cultivar", item.Cultivar);
                    intent.PutExtra("AreaCultivar", item.AreaPlantio);
                    if (item.IDChave != null)
                    {
                        intent.PutExtra("IDVistoria", item.IDChave.Value);
                    }
                    break;
                default:
                    // Any other activity falls back to PlantioActivity with no record id.
                    intent = new Intent(context, typeof(PlantioActivity));
                    break;
            }

            intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", ContainerFluxoDeAtividadeAcompanhamentoAtividade.IDFluxoDeAtividadeAcompanhamento);
            intent.PutExtra("IDFluxoDeAtividadeEtapa", IDEtapa.Value);
            // Descricao is unset when the row came from the add button, which fills only
            // Atividade.
            intent.PutExtra("DescricaoEtapa", item.Descricao);
            DroidUtils.AbreActivity(intent);
        }

    }
}
