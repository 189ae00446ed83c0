/*
 * Lets the user pick a service and an optional harvest season, filter and tick several locations,
 * and save an attendance plus a service record for each ticked location. All locations are loaded
 * once into listLocal. Typing in the partner field starts a 500 ms timer, and when it fires the
 * list is filtered in memory on a timer thread. Tapping a row flips that Local's check flag and
 * may offer to link a pending agenda, stored by location id until saving. Salvar walks the ticked
 * locations. For each one, CriaAtendimento fills and saves the shared static
 * RegraAtendimento.atendimento, whose id SalvarServico then copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using CRM.DAO;
using com.pelnedex.crm.adapters.ServicoMultiplo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.colheita;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.contracts.servicoatendimento;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.configuracao;
using OsmSharp.Math.Geo;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.activities.colheita
{

    /// <summary>
    /// Because orientation and screen size changes are handled in place, rotating the device does
    /// not recreate the activity, so the check flags, the agenda links and the chosen safra and
    /// servico stay in memory.
    /// </summary>
    [Activity(Label = "ServicoMultiploActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ServicoMultiploActivity : CRMActivity, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Each property calls FindViewById on every access, so they only work after SetContentView
        /// has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.tl_Parent); } }
        private CustomFormEditText ovTXT_Servico { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Servico); } }
        private CustomFormEditText ovTXT_Safra { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra); } }
        private CustomFormEditText ovTXT_Produtor { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro); } }
        private ListView ovLV_Parceiros { get { return FindViewById<ListView>(Resource.Id.ovLV_Parceiros); } }

        /// <summary>
        /// Holds the full location list, fetched once. The check flags live on these objects, and
        /// Salvar reads them here, so ticks made under one filter still count after the filter
        /// changes.
        /// </summary>
        List<Local> listLocal;
        /// <summary>
        /// Holds the subset built by FindAll, which contains the same Local references as
        /// listLocal, so toggling a shown row also marks the object in listLocal.
        /// </summary>
        List<Local> listLocalExibir;
        Safra safra;
        ServicoAtendimento servico;
        List<Safra> safraList;
        List<ServicoAtendimento> servicoList;
        /// <summary>
        /// Stays 0 unless the intent carries idViagem, and it is copied onto every attendance saved
        /// here.
        /// </summary>
        long idViagem;

        MobileContext contexto = MobileContext.Instance;
        ISafraRepository safraRep = SafraRepository.Instance;
        ILocalRepository localRep = LocalRepository.Instance;
        IConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        IServicoAtendimentoRepository servicoAtendimentoRep = ServicoAtendimentoRepository.Instance;
        /// <summary>
        /// Evaluated once, when the activity is constructed, from whatever attendance
        /// RegraAtendimento currently holds. It drives both the Save menu item and the first
        /// validation setup.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// A System.Timers.Timer with no synchronizing object raises Elapsed on a thread-pool
        /// thread, which is why the handler routes UI work through RunOnUiThread.
        /// </summary>
        System.Timers.Timer timerComplete = new System.Timers.Timer();



        public ServicoMultiploActivity() : base(Resource.String.app_servicomultiplo, "", false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity returns true, no layout, handlers or list are set up.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.layout_servico_multiplo);

            ovLV_Parceiros.OnItemClickListener = this;

            ovTXT_Produtor.TextChanged += ovTXT_Produtor_TextChanged;
            // The search runs 500 ms after the timer is started by a qualifying edit in the
            // partner field.
            timerComplete.Interval = 500;
            timerComplete.Elapsed += new ElapsedEventHandler(timer_Elapsed);

            ovTXT_Servico.Click += ovTXT_Servico_Click;
            ovTXT_Safra.Click += ovTXT_Safra_Click;

            init();

            FormElements = el.ItensMenu(ovTL_Parent, false, false);
            // Passes true when retroactive editing is not allowed. Every row tap later calls
            // PrepareValidation again with false.
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            // The extra is parsed only when present and non-empty. A non-numeric value makes
            // Convert.ToInt64 throw.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idViagem")))
            {
                idViagem = Convert.ToInt64(Intent.GetStringExtra("idViagem"));
            }
        }

        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // Seasons of the company group valid on today's date are reloaded on every click, on a
            // background task, and awaited before the popup opens.
            await DroidUtils.ExecuteTask(() => safraList = safraRep.findSafrasDoGrupo(contexto.getIdGrupoEmpresarial(), Contexto.Instance.DataHoraAtual.Date));

            // The item callback casts the chosen Java object back to Safra and shows its
            // description. The last callback nulls safra, after which SalvarServico stores a null
            // idSafra and an empty safra_descricao.
            abreSeletorPopup(Resource.String.app_safra, safraList, (View)sender, (s1, e1) =>
            {
                Java.Lang.Object selection = e1.Parent.GetItemAtPosition(e1.Position);

                safra = ObjectTypeHelper.Cast<Safra>(selection as Java.Lang.Object);

                if (safra != null)
                {
                    ovTXT_Safra.Text = safra.descricao;
                }
            }, () => DBNull.Value, null, (s1, e1) => safra = null);
        }

        private async void ovTXT_Servico_Click(object sender, EventArgs e)
        {
            await DroidUtils.ExecuteTask(() => servicoList = servicoAtendimentoRep.findServicosDoGrupo());

            // Same pattern as the safra picker. The selected ServicoAtendimento supplies the
            // idServico used for every record Salvar creates.
            abreSeletorPopup(Resource.String.app_servico, servicoList, (View)sender, (s1, e1) =>
            {
                Java.Lang.Object selection = e1.Parent.GetItemAtPosition(e1.Position);

                servico = ObjectTypeHelper.Cast<ServicoAtendimento>(selection as Java.Lang.Object);

                if (servico != null)
                {
                    ovTXT_Servico.Text = servico.servico_descricao;
                }
            }, () => DBNull.Value, null, (s1, e1) => servico = null);
        }

        /// <summary>
        /// Guards against a second search starting while one is still running. The timer is also
        /// stopped first, so each start yields at most one search.
        /// </summary>
        bool executandoBuscaParceiro = false;
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (!executandoBuscaParceiro)
                {

                    executandoBuscaParceiro = true;
                    timerComplete.Stop();
                    RunOnUiThread(() => SetProgressBarIndeterminateVisibility(true));


                    preencheListParceiros();
                    RunOnUiThread(() => SetProgressBarIndeterminateVisibility(false));

                    executandoBuscaParceiro = false;
                }
            }
            catch (Exception ex)
            {
                // Resetting the flag here lets later typing trigger searches again after a
                // failure. The spinner is hidden and the exception is reported instead of being
                // rethrown.
                executandoBuscaParceiro = false;
                RunOnUiThread(() => SetProgressBarIndeterminateVisibility(false));
                DCUtils.EnviaInsights(ex, "timer_Elapsed(BuscaParceiro)");
            }
        }

        private void ovTXT_Produtor_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            string filtro = ovTXT_Produtor.Text.Trim();

            // An empty field starts the timer so the full list comes back. With three or more
            // trimmed characters the filter runs. With one or two characters any pending search is
            // stopped. For example, "ab" stops the timer, "abc" starts it, and " a " trims to
            // length 1 and stops it.
            if (filtro.Length == 0 || filtro.Length >= 3)
            {
                timerComplete.EndInit();
                timerComplete.Start();
            }
            else
            {
                timerComplete.Stop();
            }
        }

        private void init()
        {
            String idSafra = Intent.GetStringExtra("idSafra");

            // When the caller passes idSafra, that season is preselected. long.Parse throws on a
            // non-numeric id, and the result of GetPorID is dereferenced at once.
            if (idSafra != null)
            {
                safra = safraRep.GetPorID(long.Parse(idSafra));
                ovTXT_Safra.Text = safra.descricao;
            }

            // The field is still empty at this point, so the list first shows every location.
            preencheListParceiros();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.modelo_crud, menu);
            // Hiding Save when retroactive editing is not allowed leaves no menu path to Salvar.
            menu.FindItem(Resource.Id.ActionSave).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Returns true only when Salvar saved and finished the activity. Otherwise the menu
            // event counts as not handled.
            if (item.ItemId == Resource.Id.ActionSave) return Salvar();
                        
            return base.OnOptionsItemSelected(item);
        }

        private void preencheListParceiros()
        {
            // Matching is a case-insensitive substring test on descLocal. For example, "Boa"
            // becomes "boa" and matches "Fazenda Boa Vista".
            string filtro = ovTXT_Produtor.Text.Trim().ToLower();

            // The repository is queried only on the first call, with an empty name. Later filters
            // work on the cached list.
            if (listLocal == null)
            {
                listLocal = localRep.findListaLocaisPorParceiroNome("");
            }

            if (!filtro.Equals(string.Empty))
            {
                listLocalExibir = listLocal.FindAll(m => m.descLocal.ToLower().Contains(filtro));
            }
            else
            {
                listLocalExibir = listLocal;
            }

            RunOnUiThread(() =>
            {
                // A new adapter is built on each search. Because the check flags sit on the Local
                // objects, rows ticked earlier show as ticked again.
                ovLV_Parceiros.Adapter = new ServicoMultiploAdapter(this, listLocalExibir);
                ovLV_Parceiros.ChoiceMode = ChoiceMode.Multiple;
            });

            RunOnUiThread(() => SetProgressBarIndeterminateVisibility(false));
        }

        /// <summary>
        /// Maps idLocal to the idAgenda chosen for that location. An entry is removed on every tap
        /// of the row and when CriaAtendimento uses it.
        /// </summary>
        Dictionary<long, long> vincularAgendaAoAtendimentoDesteLocal = new Dictionary<long, long>();
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            Local local = ObjectTypeHelper.Cast<Local>(parent.GetItemAtPosition(position));
            local.check = !local.check;
            ((ServicoMultiploAdapter)ovLV_Parceiros.Adapter).NotifyDataSetChanged();
            fv.PrepareValidation(FormElements, false);
            // Any earlier agenda choice is dropped, so unticking removes the link and ticking
            // again asks again.
            vincularAgendaAoAtendimentoDesteLocal.Remove(local.idLocal);
            if (!local.check)
                return;

            // A location without a partner cannot have agendas looked up, and SalvarServico also
            // skips it.
            if (!local.idParceiro.HasValue)
                return;

            Configuracao cfgDias = configuracaoDAO.GetConfiguracao(DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO);
            // The day limit comes from configuration, defaulting to 30 when the setting is missing
            // or empty. A value of "15" gives 15, and a non-numeric value makes Convert.ToInt32
            // throw.
            int qntdDiasParaBuscarVincularAgenda = cfgDias != null && !string.IsNullOrEmpty(cfgDias.valor) ? Convert.ToInt32(cfgDias.valor) : 30;

            List<domain.agenda.Agenda> agendas = AgendaRepository.Instance.GetAgendasPendentesDoParceiroELocal(local.idParceiro.Value, local.idLocal, qntdDiasParaBuscarVincularAgenda);

            // With no agendas nothing is asked. With one, a yes/no prompt links it on yes. With
            // several, a prompt leads to a picker whose choice is linked. Answering no leaves the
            // location ticked with no agenda.
            switch (agendas.Count)
            {
                case 0: break;
                case 1:
                    abreConfirmacao(Resource.String.app_atencao, Resource.String.servicomultiplo_vincularagendaaoatendimento,
                        (s, e) => vincularAgendaAoAtendimentoDesteLocal.Add(local.idLocal, agendas[0].idAgenda),
                        (s, e) => { },
                        false);
                    break;
                default:
                    abreConfirmacao(Resource.String.app_atencao, Resource.String.servicomultiplo_vincularagendaaoatendimentosobescolha, (s, e) =>
                    {
                        abreSeletorPopup(Resource.String.app_selecioneagenda, agendas, null,
                            (s1, e1) =>
                            {
                                vincularAgendaAoAtendimentoDesteLocal.Add(local.idLocal, ObjectTypeHelper.Cast<domain.agenda.Agenda>(e1.Parent.GetItemAtPosition(e1.Position)).idAgenda);
                                limpaJanela();
                            },
                            () => DBNull.Value, 
                            (s1,e1)=> limpaJanela()
                            );
                    }, (s, e) => { },
                        false);
                    break;
            }

        }


        private bool Salvar()
        {
            if (!fv.Validate(FormElements)) return false;

            // The count uses the full listLocal, so locations ticked but hidden by the current
            // filter still satisfy the rule. On failure a message is shown and the screen stays
            // open.
            if (listLocal.Where(s => s.check == true).Count() == 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.servicomultiplo_informenecessarioumlocal);
                return false;
            }
          
            // Locations are saved one after another in list order. The bool from SalvarServico is
            // ignored, so locations without a partner are skipped silently.
            foreach(Local local in listLocal.Where(s => s.check == true))
            {
                SalvarServico(local);
            }

            SetResult(Result.Ok);
            safra = null;
            Finish();
            return true;
        }

        private bool SalvarServico(Local local)
        {
            ServicoAtendimento sa = new ServicoAtendimento();

            // CriaAtendimento must run first, since it fills RegraAtendimento.atendimento whose id
            // is copied on the next line. A location without a partner is skipped.
            if (!local.idParceiro.HasValue)
                return false;
            CriaAtendimento(local.idParceiro.Value, local);

            sa.idAtendimento = RegraAtendimento.atendimento.idAtendimento;

            // The season is optional, so with no safra chosen the id is null and the description,
            // set below, is empty.
            sa.idSafra = safra?.idSafra;

            sa.idVinculoImobiliario = null;
            sa.propriedade_descricao = string.Empty;
            sa.idLocal = local.idLocal;
            sa.local_descricao = local.descricao;
            sa.safra_descricao = safra == null ? string.Empty : safra.descricao;
            // servico is dereferenced here, so a service must have been selected before saving.
            sa.idServico = servico.idServico;

            var add_alt = RegraServicoAtendimento.SalvarOuAtualizar(sa, false, true);
            // Item2 of the returned tuple is shown as a message, so saving three locations shows
            // three messages.
            DCUtils.MostraMensagem(string.Empty, add_alt.Item2);

            SetResult(Result.Ok);
            return true;
        }

        private void CriaAtendimento(long idParceiro, Local local)
        {
            // The static attendance is reused only while its id is still -1. In every other case,
            // including when it is null, a fresh Atendimento with id -1 replaces it.
            RegraAtendimento.atendimento = RegraAtendimento.atendimento != null && RegraAtendimento.atendimento.idAtendimento == -1 ? RegraAtendimento.atendimento : new domain.atendimento.Atendimento
            {
                idAtendimento = -1
            };

            RegraAtendimento.atendimento.dataInicio = Contexto.Instance.DataHoraAtual;
            // The start time is formatted as 24-hour hours and minutes, for example "14:05".
            RegraAtendimento.atendimento.horaInicio = (Contexto.Instance.DataHoraAtual).ToString("HH:mm");
            RegraAtendimento.atendimento.idParceiro = idParceiro;
            // Convert.ToInt64 returns 0 when the intent has no idTipoAtendimento extra.
            RegraAtendimento.atendimento.idTipoAtendimento = Convert.ToInt64(Intent.GetStringExtra("idTipoAtendimento"));
            RegraAtendimento.atendimento.idFilial = Contexto.Instance.IDFilial;
            RegraAtendimento.atendimento.idUsuario = Contexto.Instance.IDUsuario;
            RegraAtendimento.atendimento.idLocal = local.idLocal;
            RegraAtendimento.atendimento.endereco = local.endereco;
            RegraAtendimento.atendimento.idViagem = idViagem;
            // A missing parameter counts as "0". Only the value "1" turns on GPS capture.
            bool coletaPtAtd = (DataUtils.GetParameterValue("COLETA_PONTO_ATENDIMENTO", Contexto.Instance.IDFilial, true) ?? "0").Equals("1");
            // Coordinates are filled only when latitude or longitude is missing, so a reused
            // attendance keeps the coordinates it already had.
            if (string.IsNullOrEmpty(RegraAtendimento.atendimento.latitude) || string.IsNullOrEmpty(RegraAtendimento.atendimento.longitude))
            {
                // Commas are replaced so values formatted in a comma-decimal culture are stored
                // with a dot, for example "-23,55" becomes "-23.55".
                RegraAtendimento.atendimento.latitude = coletaPtAtd && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
                RegraAtendimento.atendimento.longitude = coletaPtAtd && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;
                RegraAtendimento.atendimento.altitude = coletaPtAtd && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Altitude?.ToString().Replace(",", ".") : null;
                // The GPS status is recorded whenever capture is enabled, even when no coordinates
                // are available.
                RegraAtendimento.atendimento.statusgps = coletaPtAtd ? CRM_GPS.Status : null;
            }

            if (vincularAgendaAoAtendimentoDesteLocal.ContainsKey(local.idLocal))
            {
                // The linked agenda is consumed and its entry removed, so it attaches to only one
                // attendance.
                RegraAtendimento.atendimento.idAgenda = vincularAgendaAoAtendimentoDesteLocal[local.idLocal];
                vincularAgendaAoAtendimentoDesteLocal.Remove(local.idLocal);
            }

            RegraAtendimento.SalvarOuAtualizar(RegraAtendimento.atendimento, false, true);

            // Any one-shot action registered on RegraAtendimento runs once after this save and is
            // then cleared.
            RegraAtendimento.acaoAExecutarAposSalvarAntecipado?.Invoke();
            RegraAtendimento.acaoAExecutarAposSalvarAntecipado = null;
        }

        /// <summary>
        /// Deletes the harvest record of the given location through RegraColheita and returns Item1
        /// of the result as the success flag. An exception shows its message and returns false.
        /// </summary>
        private bool Excluir(Local pc)
        {
            try
            {
                return RegraColheita.Excluir(pc.idLocal).Item1;
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + e.Message);
                return false;
            }
        }
    }
}
