/*
 * Lists the plantings of one safra grouped by partner, lets the user tick partners and, on save,
 * writes one harvest record for every planting of each ticked partner. OnCreate builds the view,
 * then init loads the safra from the intent, GetParametros applies the competitor setting and
 * preencheListParceiros loads and groups the plantings. Clicks keep check flags in step across
 * both lists. Salvar calls SalvarColheita for each chosen planting. That goes through
 * AssociaValoresCampos and CriaAtendimento, which fill the static RegraAtendimento.atendimento
 * before RegraColheita.SalvarOuAtualizar persists the copy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.arquitetura.repository.consultacargaentregue;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.colheitamultipla;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.colheita;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.contracts.configuracao;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.planocolheita;
using com.pelnedex.crm.contracts.questionarioaplicado;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.contracts.servicoatendimento;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Interop;
using OsmSharp.Math.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;
using CRM.DAO;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.activities.colheita
{
    /// <summary>
    /// Orientation and ScreenSize are handled by the activity itself, so rotating the device does
    /// not recreate it and the loaded lists and current selections are kept.
    /// </summary>
    [Activity(Label = "ColheitaMultiplaActivity",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ColheitaMultiplaActivity : CRMActivity, Android.Widget.AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Each of these view properties runs FindViewById again on every access, so they only
        /// return views after SetContentView in OnCreate has run.
        /// </summary>
        TableRow ovTBR_ParceiroConcorrente => FindViewById<TableRow>(Resource.Id.CLVColheitaMultiplaActivity_ovTBR_ParceiroConcorrente);
        TextView ovLBL_ParceiroConcorrente => FindViewById<TextView>(Resource.Id.CLVColheitaMultiplaActivity_ovLBL_ParceiroConcorrente);
        CustomFormEditText ovTXT_ParceiroConcorrente => FindViewById<CustomFormEditText>(Resource.Id.CLVColheitaMultiplaActivity_ovTXT_ParceiroConcorrente);
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.CLVColheitaMultiplaActivity_ovTL_Parent);
        CheckBox ovCB_SelecionarTodos => FindViewById<CheckBox>(Resource.Id.CLVColheitaMultiplaActivity_ovCB_SelecionarTodos);
        ListView ovLV_Colheitas => FindViewById<ListView>(Resource.Id.CLVColheitaMultiplaActivity_ovLV_Colheitas);
        /// <summary>
        /// Full result of the repository query; one partner can own several entries here, one per
        /// planting.
        /// </summary>
        List<PlantioColheita> listPlantioColheita;
        /// <summary>
        /// One entry per partner, taken by GroupBy from listPlantioColheita. Its elements are the
        /// same object references, so setting check on the full list is also seen here.
        /// </summary>
        List<PlantioColheita> listPlantioColheitaExibicao;
        List<Carga> listCarga;
        ISafraRepository safraRep = SafraRepository.Instance;
        Safra safra;
        IPlantioColheitaRepository plantioColheitaRep = PlantioColheitaRepository.Instance;
        IServicoAtendimentoRepository servicoAtendimentoRep = ServicoAtendimentoRepository.Instance;
        IQuestionarioAplicadoRepository questionarioAplicadoRep = QuestionarioAplicadoRepository.Instance;
        IConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        Parceiro parceiroConcorrenteSelecionado;
        IParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        /// <summary>
        /// Evaluated once, at construction, from the static RegraAtendimento.atendimento; it
        /// controls whether the save item is shown and is passed, negated, to the validator.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Holds "0", "1" or "2" after GetParametros; Salvar treats "1" as "competitor partner
        /// required".
        /// </summary>
        string CONFIGURACAO_INFORMAR_CONCORRENTE = string.Empty;
        public ColheitaMultiplaActivity() : base(Resource.String.txt_colheita_multipla)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, setup stops right after base.OnCreate, so no
            // layout, listeners or list are prepared.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.atividade_colheita_multipla);
            Title = this.Intent.GetStringExtra("DescricaoMenu");
            ovLBL_ParceiroConcorrente.Text = Drarator.Commom.TZ.TXT_PARCEIRODESTINOCONCORRENTE();

            ovLV_Colheitas.OnItemClickListener = this;
            ovCB_SelecionarTodos.Click += SelecionarTodos;
            ovTXT_ParceiroConcorrente.Click += OvTXT_ParceiroConcorrente_Click;

            // Must run after SetContentView because it touches the competitor row and the list
            // view. It also runs before FormElements is collected, so the validator sees the row's
            // final visibility and required flag.
            init();

            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);
        }

        private void init()
        {
            // The safra id arrives as a string extra and is converted to long; without the extra,
            // safra stays unset.
            var idSafra = Intent.GetStringExtra("idSafra");
            if (idSafra != null)
            {
                safra = safraRep.GetPorID(Convert.ToInt64(idSafra));
            }
            GetParametros();
            preencheListParceiros();
        }

        private void GetParametros()
        {
            // A missing configuration falls back to "0". "0" shows the competitor field as
            // optional, "1" shows it as required and "2" hides it; any other value leaves the row
            // as the layout defines it.
            CONFIGURACAO_INFORMAR_CONCORRENTE = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.COLHEITA_INFORMAR_CONCORRENTE)?.Valor ?? "0";
            switch (CONFIGURACAO_INFORMAR_CONCORRENTE)
            {
                case "0":
                    ovTBR_ParceiroConcorrente.Visibility = ViewStates.Visible;
                    ovTXT_ParceiroConcorrente.attr_isRequired = false;
                    break;
                case "1":
                    ovTBR_ParceiroConcorrente.Visibility = ViewStates.Visible;
                    ovTXT_ParceiroConcorrente.attr_isRequired = true;
                    break;
                case "2":
                    ovTBR_ParceiroConcorrente.Visibility = ViewStates.Gone;
                    ovTXT_ParceiroConcorrente.attr_isRequired = false;
                    break;

            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.atividades_colheita_menu, menu);
            // The save action appears only when retroactive editing of the current attendance is
            // allowed.
            menu.FindItem(Resource.Id.action_salvar).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_salvar:
                    {
                        return Salvar();
                    }
            }
            return base.OnOptionsItemSelected(item);
        }


        /// <summary>
        /// Applies the header checkbox to every displayed row. For each row it reads the adapter
        /// item and copies the state to all records with the same idParceiro. Example: partner 7
        /// with two plantings shows one row, and both records get check and update set.
        /// </summary>
        void SelecionarTodos(object sender, EventArgs e)
        {
            for (int i = 0; i < listPlantioColheitaExibicao.Count; i++)
            {
                ovLV_Colheitas.SetItemChecked(i, ovCB_SelecionarTodos.Checked);
                var item = ovLV_Colheitas.Adapter.GetItem(i);
                var pc = ObjectTypeHelper.Cast<PlantioColheita>(item);

                listPlantioColheita.ForEach(x =>
                {
                    if (x.idParceiro == pc.idParceiro)
                    {
                        x.check = ovCB_SelecionarTodos.Checked;
                        x.update = true;
                    }
                });
            }
        }

        private void OvTXT_ParceiroConcorrente_Click(object sender, EventArgs e)
        {
            // Loads the partners offered as destination or competitor. The popup's last callback
            // drops the current selection.
            var lstParceiroConcorrente = parceiroDAO.findParceirosDoUsuario(null, "", true, false);

            abreSeletorPopup<DBNull>("Parceiro Destino/Concorrente", lstParceiroConcorrente, (View)sender, itemSelecionado, () => DBNull.Value, null, (s1, e1) =>
            {
                parceiroConcorrenteSelecionado = null;
            });

            // Row-pick handler: casts the chosen list item to Parceiro, keeps it for Salvar and
            // AssociaValoresCampos, and shows its name in the field.
            void itemSelecionado(object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                var oItem = (e1.Parent.GetItemAtPosition(e1.Position));
                parceiroConcorrenteSelecionado = ObjectTypeHelper.Cast<Parceiro>(oItem);
                if (parceiroConcorrenteSelecionado != null)
                    ovTXT_ParceiroConcorrente.Text = parceiroConcorrenteSelecionado.nome;
            }
        }

        private void preencheListParceiros()
        {
            // Application percentage from configuration, defaulting to "0" when unset; it is
            // passed straight to the planting query.
            var valorAplicacao = Convert.ToDecimal(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.COLHEITA_PERCENTUALAPLICACAO)?.Valor ?? "0");

            listPlantioColheita = PlantioColheitaRepository.Instance.findPlantioPorSafraColheitaMultipla(safra.idSafra, valorAplicacao);
            // Initial state: records with tipo 0 start checked, those with tipo 1 start unchecked
            // and flagged novo, and update stays false until the user changes something.
            listPlantioColheita.ForEach(x =>
            {
                x.update = false;
                x.check = x.tipo == 0;
                x.novo = x.tipo == 1;
            });

            // Picks, per partner, the record with the lowest tipo. Example: a partner with one
            // tipo 1 and one tipo 0 record is shown through the tipo 0 record, so its row starts
            // checked.
            listPlantioColheitaExibicao = listPlantioColheita.GroupBy(u => u.idParceiro)
                        .Select(grp => grp.OrderBy(a => a.tipo).FirstOrDefault())
                        .ToList();

            if (listPlantioColheitaExibicao.Count > 0)
            {
                // Despite its name, this counts unchecked rows; the header box is ticked only when
                // there are none. An empty list leaves it unticked.
                var marcados = listPlantioColheitaExibicao.Where(x => x.check == false).Count();

                if (marcados == 0)
                {
                    ovCB_SelecionarTodos.Checked = true;
                }
            }
            ovLV_Colheitas.Adapter = new ColheitaMultiplaAdapter(this, listPlantioColheitaExibicao);
            // Multiple choice mode lets SelecionarTodos mark rows with SetItemChecked.
            ovLV_Colheitas.ChoiceMode = ChoiceMode.Multiple;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Toggles the checkbox inside the tapped row's view, then uses its new state as the
            // value for every record of that row's partner.
            var checkbox = view.FindViewById<CheckBox>(Resource.Id.CLVItemColheitaMultipla_ovChkAplicacao);
            if (checkbox.Checked)
            {
                checkbox.Checked = false;
            }
            else
            {
                checkbox.Checked = true;
            }

            var item = parent.GetItemAtPosition(position);
            var pc = ObjectTypeHelper.Cast<PlantioColheita>(item);

            listPlantioColheita.ForEach(x =>
            {
                if (x.idParceiro == pc.idParceiro)
                {
                    x.check = checkbox.Checked;
                    x.update = true;
                }
            });

            // Recomputed from the display list, which already reflects the change because it
            // shares objects with listPlantioColheita.
            ovCB_SelecionarTodos.Checked = listPlantioColheitaExibicao.Where(x => x.check == false).Count() == 0; ;
            fv.PrepareValidation(FormElements);
        }

        private bool Salvar()
        {
            // With configuration "1" the save stops here, focuses the field and shows a message
            // until a partner is chosen.
            if (parceiroConcorrenteSelecionado == null && CONFIGURACAO_INFORMAR_CONCORRENTE.Equals("1"))
            {
                ovTXT_ParceiroConcorrente.RequestFocus();
                DroidUtils.MostraMensagem("Selecione um Parceiro Destino/Concorrente");
                return false;
            }

            // Every record, checked or not, is marked ManualMultipla; this value is later copied
            // into each saved harvest.
            listPlantioColheita.ForEach(o =>
            {
                o.ColheitaMultipla = ColheitaMultiplaOuManualEnum.ManualMultipla;
            });

            // Saves each planting of every checked partner, so a checked partner with three
            // plantings produces three SalvarColheita calls. Their return values are not
            // inspected, and the activity returns Ok and finishes afterwards.
            foreach (var obj in listPlantioColheitaExibicao.Where(s => s.check))
            {
                listPlantioColheita.Where(o => o.idParceiro == obj.idParceiro).ForEach(o =>
               {
                   SalvarColheita(o);
               });
            }

            SetResult(Android.App.Result.Ok);
            safra = null;
            Finish();
            return true;
        }

        bool SalvarColheita(PlantioColheita colheita)
        {
            // A null argument is replaced by a new Colheita, which is assignable to
            // PlantioColheita.
            if (colheita == null)
            {
                colheita = new Colheita();
            }
            // Both the record's idAtendimento and the shared static attendance are cleared before
            // AssociaValoresCampos fills the attendance again for this record's partner.
            colheita.idAtendimento = null;
            RegraAtendimento.atendimento = null;
            // The result is a new object built by AssociaValoresCampos; the entry in
            // listPlantioColheita is not modified after this point.
            colheita = AssociaValoresCampos(colheita);

            try
            {
                // Only the listed fields are copied into the Colheita that is saved. Values such
                // as produtividadePrevista and idParceiro set by AssociaValoresCampos are not
                // passed on. Item1 of the returned tuple is the success flag.
                var colheitaSalvou = RegraColheita.SalvarOuAtualizar(new Colheita
                {
                    tipo = colheita.tipo,
                    area = colheita.area,
                    observacao = colheita.observacao,
                    dataInicial = colheita.dataInicial,
                    dataFinal = colheita.dataFinal,
                    idUnidadeDeMedidaProd = colheita.idUnidadeDeMedidaProd,
                    idUnidadeDeMedidaArea = colheita.idUnidadeDeMedidaArea,
                    idPlanoCultivo = colheita.idPlanoCultivo,
                    idAtendimento = colheita.idAtendimento,
                    idSafra = colheita.idSafra,
                    idVinculoImobiliario = colheita.idVinculoImobiliario,
                    producao = colheita.producao,
                    ColheitaMultipla = colheita.ColheitaMultipla,
                    IDParceiroConcorrente = colheita.IDParceiroConcorrente
                }, false, true).Item1;

                if (!colheitaSalvou)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while saving is shown to the user as a message and does not
                // stop the loop in Salvar.
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
            }

            return true;
        }

        /// <summary>
        /// Has two modes. With verificarAgendasPendentes true, it checks for pending agendas and
        /// returns null, leaving the dialog callbacks to call it again with false. With false, it
        /// fills and saves the shared attendance and returns it. AssociaValoresCampos uses only the
        /// false mode.
        /// </summary>
        private Atendimento CriaAtendimento(long idParceiro, bool verificarAgendasPendentes = true)
        {
            var sucessoAcao = new Tuple<bool, string>(true, null);
            if (verificarAgendasPendentes)
            {
                var conf = configuracaoDAO.GetConfiguracao(DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO);
                // Day window for pending agendas: a configured "15" gives 15 days, and a missing
                // or empty value gives 30.
                var numDiasVinculacao = conf != null && !string.IsNullOrEmpty(conf.valor) ? Convert.ToInt32(conf.valor) : 30;
                var agendas = AgendaRepository.Instance.GetAgendasPendentesPorDias(idParceiro, numDiasVinculacao, Contexto.Instance.DataHoraAtual);
                // No pending agenda means the attendance is created directly. With one, the user
                // may link it. With several, a picker lists them, and either choice, or declining,
                // still creates the attendance.
                switch (agendas.Count)
                {
                    case 0:
                        return CriaAtendimento(idParceiro, false);
                    case 1:
                        abreConfirmacao(Resource.String.txt_deseja_atendimento_sem_agenda, Resource.String.txt_existe_agenda_para_atendimento,
                                       (s, e) =>
                                       {
                                           RegraAtendimento.atendimento.idAgenda = agendas[0].idAgenda;
                                           CriaAtendimento(idParceiro, false);
                                       }, (s, e) => { CriaAtendimento(idParceiro, false); }
                          );
                        break;
                    default:
                        abreConfirmacao(Resource.String.txt_deseja_atendimento_sem_agenda, Resource.String.txt_existe_atendimentos_em_forma_de_agenda,
                                      (s, e) =>
                                      {
                                          EventHandler<AdapterView.ItemClickEventArgs> itenSelecionado = (s1, e1) =>
                                          {
                                              RegraAtendimento.atendimento.idAgenda = ObjectTypeHelper.Cast<Agenda>(e1.Parent.GetItemAtPosition(e1.Position)).idAgenda;
                                              CriaAtendimento(idParceiro, false);
                                              limpaJanela();
                                          };
                                          EventHandler<DialogClickEventArgs> buttonClickedAction = (s1, e1) =>
                                          {
                                              CriaAtendimento(idParceiro, false);
                                              limpaJanela();
                                          };
                                          abreSeletorPopup<DBNull>(Resource.String.txt_titulo_agenda, agendas, null, itenSelecionado, () => DBNull.Value, buttonClickedAction);
                                      }
                                       , (s, e) =>
                                       {
                                           CriaAtendimento(idParceiro, false);
                                       }
                          );
                        break;
                }

                // Dialogs are asynchronous, so this branch always ends with a failed result and
                // null; the attendance is created later by the dialog callbacks.
                sucessoAcao = new Tuple<bool, string>(false, "Chamada do método SalvarOuAtualizar com flag verificarAgendasPendentes = true");
            }
            else
            {
                RegraAtendimento.atendimento.dataInicio = Contexto.Instance.DataHoraAtual;
                // Start time is stored separately as 24-hour text; a start at 2:05 PM gives
                // "14:05".
                RegraAtendimento.atendimento.horaInicio = Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                RegraAtendimento.atendimento.idParceiro = idParceiro;
                // idTipoAtendimento comes from a string extra; when it is absent,
                // Convert.ToInt64(null) yields 0.
                RegraAtendimento.atendimento.idTipoAtendimento = Convert.ToInt64(Intent.GetStringExtra("idTipoAtendimento"));
                RegraAtendimento.atendimento.idFilial = Contexto.Instance.IDFilial;
                RegraAtendimento.atendimento.idUsuario = Contexto.Instance.IDUsuario;

                // GPS collection is enabled only when the branch parameter is exactly "1"; a
                // missing parameter counts as "0".
                bool coletarPontoAtendimento = (DataUtils.GetParameterValue("COLETA_PONTO_ATENDIMENTO", Contexto.Instance.IDFilial) ?? "0").Equals("1");

                // Coordinates already on the attendance are kept; they are replaced only if
                // latitude or longitude is empty. Commas are turned into dots, so "-23,55" is
                // stored as "-23.55" under a comma-decimal culture.
                if (string.IsNullOrEmpty(RegraAtendimento.atendimento.latitude) || string.IsNullOrEmpty(RegraAtendimento.atendimento.longitude))
                {
                    RegraAtendimento.atendimento.latitude = coletarPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
                    RegraAtendimento.atendimento.longitude = coletarPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;
                    RegraAtendimento.atendimento.altitude = coletarPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Altitude?.ToString().Replace(",", ".") : null;
                    // With collection off, status and coordinates are stored as null; with it on
                    // but no fix, coordinates are null while the status is still recorded.
                    RegraAtendimento.atendimento.statusgps = coletarPontoAtendimento ? CRM_GPS.Status : null;
                }
                RegraAtendimento.SalvarOuAtualizar(RegraAtendimento.atendimento, false);
                return RegraAtendimento.atendimento;
            }

            if (!sucessoAcao.Item1)
                return null;

            RegraAtendimento.acaoAExecutarAposSalvarAntecipado?.Invoke();
            RegraAtendimento.acaoAExecutarAposSalvarAntecipado = null;

            return RegraAtendimento.atendimento;
        }

        /// <summary>
        /// Builds a fresh harvest record from a planting. It first creates the attendance, then
        /// resolves units, fills fixed defaults and takes area and productivity from the last
        /// vistoria occurrence, or from the planting data when no occurrence exists.
        /// </summary>
        private PlantioColheita AssociaValoresCampos(PlantioColheita pc)
        {
            var pc1 = new PlantioColheita();
            Atendimento atendimento;
            atendimento = CriaAtendimento(pc.idParceiro ?? 0, false);
            var valorPadraoUnidade = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
            long? idAreaUnidadeMedida;
            // Area unit precedence: the AREA configuration, then the AREA parameter, then the
            // MobileContext default. A unit already on the planting still overrides all three.
            if (string.IsNullOrEmpty(valorPadraoUnidade))
            {
                var unidade = DCParametro.getParameterValue("AREA");
                if (string.IsNullOrEmpty(unidade))
                {
                    idAreaUnidadeMedida = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                }
                else
                {
                    idAreaUnidadeMedida = Convert.ToInt64(unidade);
                }
            }
            else
            {
                idAreaUnidadeMedida = Convert.ToInt64(valorPadraoUnidade);
            }

            pc1.dataInicial = Contexto.Instance.DataHoraAtual;
            pc1.observacao = null;
            pc1.tipo = 0;
            pc1.dataFinal = Contexto.Instance.DataHoraAtual;
            // Production unit falls back to the MobileContext productivity unit when the planting
            // has none.
            pc1.idUnidadeDeMedidaProd = pc.idUnidadeDeMedidaProd ?? MobileContext.Instance.getUnidadeDeMedidaProdutividade().idUnidadeDeMedida;
            pc1.area = pc.area;
            pc1.idUnidadeDeMedidaArea = pc.idUnidadeDeMedidaArea ?? idAreaUnidadeMedida;
            pc1.idAtendimento = atendimento.idAtendimento;
            pc1.idSafra = this.safra.idSafra;
            pc1.idVariedade = null;
            pc1.idNivelTecnologico = null;
            pc1.produtividadePrevista = null;
            pc1.potencialDeCompra = null;
            pc1.idTipoDePlantio = null;
            pc1.idVinculoImobiliario = pc.idVinculoImobiliario;
            pc1.idParceiro = pc.idParceiro;
            pc1.idPlanoCultivo = pc.idPlanoCultivo;
            pc1.novo = true;
            pc1.update = false;
            pc1.ColheitaMultipla = pc.ColheitaMultipla;
            // The same chosen competitor, or null, is written to every harvest saved in this
            // batch.
            pc1.IDParceiroConcorrente = parceiroConcorrenteSelecionado?.idParceiro;

            // A missing vinculo id is passed as -1; the final argument is also -1.
            var ocorrencia = PlantioColheitaRepository.Instance.GetUltimoEventoOcorrenciaVistoria(safra.idSafra, pc.idParceiro, pc.idVinculoImobiliario ?? -1, -1);

            if (ocorrencia != null)
            {
                // Missing values count as zero, and production is productivity times area, so 3.5
                // and 100 give 350.
                pc1.area = ocorrencia.Area ?? 0;
                pc1.produtividadePrevista = ocorrencia.ProdutividadeDoProdutor ?? 0;
                pc1.producao = (ocorrencia.ProdutividadeDoProdutor ?? 0) * (ocorrencia.Area ?? 0);
            }
            else
            {
                // Without an occurrence, the planting's own area and productivity are used with
                // the same zero defaults and product formula.
                var dadosProdutividade = PlantioColheitaRepository.Instance.GetAreaProdutividadePlantio(safra.idSafra, pc.idParceiro ?? -1, pc.idVinculoImobiliario ?? -1);
                pc1.area = dadosProdutividade.Area ?? 0;
                pc1.produtividadePrevista = dadosProdutividade.ProdutividadeDoProdutor ?? 0;
                pc1.producao = (dadosProdutividade.ProdutividadeDoProdutor ?? 0) * (dadosProdutividade.Area ?? 0);
            }

            return pc1;
        }

        /// <summary>
        /// Deletes by idPlantioColheita and returns the rule's success flag; an exception is shown
        /// as a message and yields false.
        /// </summary>
        bool Excluir(PlantioColheita pc)
        {
            try
            {
                var excluiucolheita = RegraColheita.Excluir(pc.idPlantioColheita);

                return excluiucolheita.Item1;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}");
                return false;
            }
        }
    }
}
