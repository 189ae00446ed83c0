/*
 * Edits one herd sanitary-control record of the current service visit. OnCreate loads the record
 * from an id in the intent, or starts a blank one, and then applies any control and property ids
 * the intent carries. PreencheTela then fills the fields and locks property and control when the
 * record is already stored. The two click handlers let the user pick a property and then one of
 * that property's pending controls, keeping the choices in the propriedade and controleSanitario
 * fields. On save, AssociaValoresCampos copies those fields and the form text into the record,
 * which goes to RegraControleSanitarioRebanho; save-and-add then opens the item list for the saved
 * record.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System.Collections.Generic;
using CRM.DAO;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.arquitetura.regras.controlesanitario;
using com.pelnedex.crm.arquitetura.repository.leite;

namespace com.pelnedex.crm.activities.controlesanitario
{
    /// <summary>
    /// With these ConfigurationChanges, rotation and keyboard changes do not recreate the activity,
    /// so the user's selections held in fields survive them.
    /// </summary>
    [Activity(Label = "ControleSanitarioRebanhoActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class ControleSanitarioRebanhoActivity : CRMActivity
    {
        /// <summary>
        /// Properties of the visit's partner, loaded on the first property click and reused on
        /// later clicks.
        /// </summary>
        List<Propriedade> listPropriedade;
        Propriedade propriedade;
        /// <summary>
        /// Pending controls for the chosen property, queried again on every control click.
        /// </summary>
        List<ControleSanitario> listControleSanitario;
        /// <summary>
        /// Control loaded from the record or picked in the popup; AssociaValoresCampos dereferences
        /// it, so saving requires it to be set.
        /// </summary>
        ControleSanitario controleSanitario;
        IPropriedadeRepository propriedadeDAO = PropriedadeRepository.Instance;
        ControleSanitarioRepository controleSanitarioDAO = ControleSanitarioRepository.Instance;
        ControleSanitarioRebanhoRepository controleSanitarioRebanhoDAO = ControleSanitarioRebanhoRepository.Instance;

        /// <summary>
        /// The code treats an IDControleSanitarioRebanho of -1 as a record not yet stored; that
        /// value decides field locking and whether delete is offered.
        /// </summary>
        ControleSanitarioRebanho controleSanitarioRebanho;
        /// <summary>
        /// Evaluated once, when the activity object is built, from the visit in
        /// RegraAtendimento.atendimento; it hides save and delete when false, and its negation is
        /// passed to validation setup.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ControleSanitarioRebanhoActivity() : base(2131558885, "", false, false)
        { }

        /// <summary>
        /// These views are looked up on every access rather than cached, so they only resolve after
        /// SetContentView.
        /// </summary>
        TableLayout formulario { get => FindViewById<TableLayout>(Resource.Id.formulario); }
        CustomFormEditText ovTXT_Propriedade { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade); }
        CustomFormEditText ovTXT_ControleSanitario { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ControleSanitario); }
        CustomFormEditText ovTXT_DataAplicacao { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataAplicacao); }
        CustomFormEditText ovTXT_Observacao { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao); }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                if (FechandoActivity()) return;
                SetContentView(Resource.Layout.controle_sanitario_rebanho);

                controleSanitarioRebanho = new ControleSanitarioRebanho();

                // An unknown id yields a blank record instead of null, so the rest of setup always
                // has an object to work on.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDControleSanitarioRebanho")))
                {
                    controleSanitarioRebanho = controleSanitarioRebanhoDAO.GetPorID(Convert.ToInt64(this.Intent.GetStringExtra("IDControleSanitarioRebanho")));
                    if (controleSanitarioRebanho == null)
                    {
                        controleSanitarioRebanho = new ControleSanitarioRebanho();
                    }
                }

                // These intent values overwrite the ids of a loaded record too; non-numeric text
                // makes Convert.ToInt64 throw, which lands in the catch below.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDControleSanitario")))
                {
                    controleSanitarioRebanho.IDControleSanitario = Convert.ToInt64(this.Intent.GetStringExtra("IDControleSanitario"));
                }

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDVinculoImobiliario")))
                {
                    controleSanitarioRebanho.IDVinculoImobiliario = Convert.ToInt64(this.Intent.GetStringExtra("IDVinculoImobiliario"));
                }

                // Must run after the ids are settled, because it resolves the property and control
                // from IDVinculoImobiliario and IDControleSanitario.
                PreencheTela();

                // FormElements is what fv validates later, both in AssociaValoresCampos and before
                // save-and-add.
                FormElements = el.ItensMenu(formulario, false, false, false);
                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

                ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
                ovTXT_ControleSanitario.Click += ovTXT_ControleSanitario_Click;
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup is reported and shown as a message; the activity
                // stays open with whatever was filled so far.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity()) return false;
            this.MenuInflater.Inflate(Resource.Menu.menu_detalhe, menu);
            // Delete appears only for a stored record and only when retroactive editing is
            // allowed; save-and-add stays visible in every case.
            menu.FindItem(Resource.Id.itemDetalheExcluir).SetVisible(controleSanitarioRebanho.IDControleSanitarioRebanho != -1 && this.permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.itemDetalheSalvar).SetVisible(this.permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.itemDetalheSalvarAdicionarItem).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.itemDetalheExcluir:
                    this.abreConfirmacao(Resource.String.confirmacao, Resource.String.ExcluirRegistro, (s1, e1) =>
                    {
                        // Runs only after the user confirms; it shows the rule's message and then
                        // closes with Result.Ok.
                        Tuple<bool, string> retorno = RegraControleSanitarioRebanho.Excluir(controleSanitarioRebanho.IDControleSanitarioRebanho);
                        DCUtils.MostraMensagem(string.Empty, retorno.Item2);

                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;

                case Resource.Id.itemDetalheSalvar:
                    this.RunOnUiThread(async () =>
                    {
                        // The screen closes only when the rule reports success; failed validation
                        // or a failed save leaves it open with the message shown.
                        var ok = await SalvarOuAtualizar();
                        if (ok)
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    });
                    break;

                case Resource.Id.itemDetalheSalvarAdicionarItem:
                    // Validation runs here and again inside AssociaValoresCampos during the save.
                    if (fv.Validate(FormElements))
                    {
                        this.RunOnUiThread(async () =>
                        {
                            var ok = await SalvarOuAtualizar();
                            if (ok)
                            {
                                Intent intent = new Intent(this, typeof(ConsultaItemContSanRebanhoActivity));
                                // Passes the record's id as it stands after the save, so the item
                                // list works on that record while this screen stays below it.
                                intent.PutExtra("IDControleSanitarioRebanho", controleSanitarioRebanho.IDControleSanitarioRebanho.ToString());
                                StartActivityForResult(intent, 0);
                            }
                        });
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        #region METODOS

        /// <summary>
        /// Resolves the property and control named by the record. The control also receives the
        /// IDControleSanitarioFilial of the first ControleSanitarioFilial entry for
        /// Contexto.Instance.IDFilial; with no entry it keeps its own value.
        /// </summary>
        void PreencheTela()
        {
            if (controleSanitarioRebanho.IDVinculoImobiliario != null) this.propriedade = propriedadeDAO.GetPorIDVinculoImobiliario((long)controleSanitarioRebanho.IDVinculoImobiliario);
            // Null-safe, so a record with no property shows an empty field.
            ovTXT_Propriedade.Text = this.propriedade?.descricao ?? "";

            controleSanitario = controleSanitarioDAO.GetPorID(controleSanitarioRebanho.IDControleSanitario);

            if (controleSanitario != null)
            {
                ovTXT_ControleSanitario.Text = controleSanitario.Descricao;

                var filial = ControleSanitarioFilialRepository.Instance.GetPorIDControleSanitarioEIDFilial(controleSanitario.IDControleSanitario, Contexto.Instance.IDFilial).FirstOrDefault();
                if (filial != null)
                    controleSanitario.IDControleSanitarioFilial = filial.IDControleSanitarioFilial;
            }
            else ovTXT_ControleSanitario.Text = "";

            // A stored record cannot change its property or control, and its DataAplicacao must
            // hold a value because .Value is read.
            if (controleSanitarioRebanho.IDControleSanitarioRebanho != -1)
            {
                ovTXT_Propriedade.Enabled = false;
                ovTXT_ControleSanitario.Enabled = false;

                ovTXT_DataAplicacao.Text = controleSanitarioRebanho.DataAplicacao.Value.ToShortDateString();
            }
            else
            {
                ovTXT_Propriedade.Enabled = true;
                ovTXT_ControleSanitario.Enabled = true;

                // A new record defaults to the date part of Contexto.Instance.DataHoraAtual.
                ovTXT_DataAplicacao.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
            }

            ovTXT_Observacao.Text = controleSanitarioRebanho.Observacao;
        }

        async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (listPropriedade == null)
            {
                // Runs the query through DroidUtils.ExecuteTask and awaits it, so the UI thread is
                // not held while the list loads.
                listPropriedade = await DroidUtils.ExecuteTask(() =>
                {
                    return propriedadeDAO.findPropriedadesDoParceiro(RegraAtendimento.atendimento.idParceiro, false, false);
                });
            }

            this.abreSeletorPopup<DBNull>(Resource.String.prop, listPropriedade, sender as View, (s1, e1) => {

                var item = e1.Parent.GetItemAtPosition(e1.Position);
                this.propriedade = ObjectTypeHelper.Cast<Propriedade>(item);
                (sender as TextView).Text = this.propriedade.descricao;
            }, () => DBNull.Value);
        }

        async void ovTXT_ControleSanitario_Click(object sender, EventArgs e)
        {
            // Pending controls are filtered by property, so a property must be picked first;
            // otherwise a message asks for one.
            if (propriedade == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione, GetString(Resource.String.prop)));
                return;
            }

            listControleSanitario = await DroidUtils.ExecuteTask(() =>
            {
                return GetControleSanitarioPendentePorPropriedade(propriedade);
            });

            this.abreSeletorPopup<DBNull>(Resource.String.TituloControleSanitario, listControleSanitario, sender as View, (s1, e1) =>
            {

                var item = e1.Parent.GetItemAtPosition(e1.Position);
                // Picking a control attaches the branch link id in the same way as PreencheTela,
                // before the field shows the control's Descricao.
                controleSanitario = ObjectTypeHelper.Cast<ControleSanitario>(item);
                var filial = ControleSanitarioFilialRepository.Instance.GetPorIDControleSanitarioEIDFilial(controleSanitario.IDControleSanitario, Contexto.Instance.IDFilial).FirstOrDefault();
                if (filial != null)
                    controleSanitario.IDControleSanitarioFilial = filial.IDControleSanitarioFilial;
                (sender as TextView).Text = controleSanitario.Descricao;
            }, () => DBNull.Value);
        }

        /// <summary>
        /// Builds the pending controls for one property from a list cached on
        /// RegraAtendimento.atendimento. The cache is filled when it is null or empty: the
        /// partner's herd controls, where a control with RequerAnaliseLeite set is kept only if
        /// PossuiAnalisePorParceiroParaoAnoAtual is true. With no analysis for the partner, such a
        /// control never appears.
        /// </summary>
        private List<ControleSanitario> GetControleSanitarioPendentePorPropriedade(Propriedade propriedade)
        {
            ///Lista que contém todos os controle sanitario que o parceiro tem acesso
            if (RegraAtendimento.atendimento.listControleSanitario == null || RegraAtendimento.atendimento.listControleSanitario.Count() == 0)
            {
                var isPossuiAnalise = AnaliseLeiteRepository.Instance.PossuiAnalisePorParceiroParaoAnoAtual(RegraAtendimento.atendimento.idParceiro);
                // Because an empty list also triggers this branch, a partner with no eligible
                // controls is queried again on every call.
                RegraAtendimento.atendimento.listControleSanitario = controleSanitarioRebanhoDAO.GetControleSanitarioRebanhoPorParceiro(RegraAtendimento.atendimento.idParceiro).ToList().Where(C => isPossuiAnalise || !C.RequerAnaliseLeite).ToList();
            }

            var todosControleSanitario = new List<ControleSanitario>();
            // Keeps entries with Pendente set whose IDVinculoImobiliario equals the property's
            // vi_idVinculoImobiliario; for example, entries on two properties yield only the ids
            // for the chosen one.
            var controleSanitariosEmAndamento = RegraAtendimento.atendimento.listControleSanitario
                .Where(s => s.Pendente && s.IDVinculoImobiliario == propriedade.vi_idVinculoImobiliario)
                .Select(s => s.IDControleSanitario)
                .ToList();

            // One repository lookup per id, in cache order, so an id listed twice is added twice.
            foreach (var controleSanitarioId in controleSanitariosEmAndamento)
            {
                var controleSanitario = controleSanitarioDAO.GetPorID(controleSanitarioId);
                todosControleSanitario.Add(controleSanitario);
            }

            return todosControleSanitario;
        }

        /// <summary>
        /// Nothing is awaited, so this runs to completion on the calling thread. It returns false
        /// without saving when AssociaValoresCampos rejects the form.
        /// </summary>
        async System.Threading.Tasks.Task<bool> SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos()) return false;

            var retorno = RegraControleSanitarioRebanho.SalvarOuAtualizar(controleSanitarioRebanho);
            DCUtils.MostraMensagem(string.Empty, retorno.Item2);

            return retorno.Item1;
        }

        /// <summary>
        /// Fills the record from the current selections and the form. It dereferences
        /// controleSanitario and propriedade, so both must be set, and the date text must parse to
        /// a value. Passing validar as false skips form validation.
        /// </summary>
        bool AssociaValoresCampos(Boolean validar = true)
        {
            if (validar && !fv.Validate(FormElements)) return false;

            formulario.RequestFocus();

            controleSanitarioRebanho.IDControleSanitario = controleSanitario.IDControleSanitario;
            controleSanitarioRebanho.IDControleSanitarioFilial = controleSanitario.IDControleSanitarioFilial;
            controleSanitarioRebanho.IDControleSanitarioVI = controleSanitario.IDControleSanitarioVI;
            // Overwrites any visit id on a loaded record with the current visit's idAtendimento.
            controleSanitarioRebanho.IDAtendimento = RegraAtendimento.atendimento.idAtendimento;
            controleSanitarioRebanho.IDVinculoImobiliario = this.propriedade.vi_idVinculoImobiliario;
            controleSanitarioRebanho.DataAplicacao = ovTXT_DataAplicacao.Text.ParseDateTime().Value;
            controleSanitarioRebanho.Observacao = ovTXT_Observacao.Text;

            return true;
        }

        #endregion
    }
}
