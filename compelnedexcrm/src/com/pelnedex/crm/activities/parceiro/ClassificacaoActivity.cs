/*
 * Shows a form for creating or editing one classification entry of the current partner, made of an
 * item, a classification within that item, validity dates and a principal flag. OnCreate reads an
 * optional id from the intent, and CarregarParceiroClassificacao either loads the stored entry or
 * starts a blank one in the shared ParceiroClassificacao field. The picker handlers and
 * ValidarTela write into that field. The item picker clears the classification, and the
 * classification picker will not open until an item is set. Saving runs ValidarTela, then
 * ValidarESalvar, which may ask the user to move the principal flag away from other entries before
 * Salvar persists the edit or the new entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.container.MultiClassificacaoParceiro;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using Drarator.Commom;
namespace com.pelnedex.crm.com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ClassificacaoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]

    public class ClassificacaoActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        /// <summary>
        /// Stays -1 when no id arrives in the intent, which puts the screen in create mode. Both
        /// CarregarParceiroClassificacao and Salvar branch on this value.
        /// </summary>
        long IDParceiroClassificacao = -1;
        /// <summary>
        /// Bound entity: replaced by CarregarParceiroClassificacao, then changed in place by the
        /// click handlers and ValidarTela before Salvar sends it.
        /// </summary>
        ParceiroClassificacao ParceiroClassificacao;

        #region componentes da tela
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they work only after
        /// SetContentView and are not cached.
        /// </summary>
        TextView ovLBL_ItemClassificacao { get { return FindViewById<TextView>(Resource.Id.ovLBL_ItemClassificacao); } }
        TextView ovTXT_ItemClassificacao { get { return FindViewById<TextView>(Resource.Id.ovTXT_ItemClassificacao); } }
        TextView ovLBL_Classificacao { get { return FindViewById<TextView>(Resource.Id.ovLBL_Classificacao); } }
        TextView ovTXT_Classificacao { get { return FindViewById<TextView>(Resource.Id.ovTXT_Classificacao); } }
        TextView ovTXT_ClassificacaoPrincipal { get { return FindViewById<TextView>(Resource.Id.ovTXT_ClassificacaoPrincipal); } }
        TextView ovLBL_DataInicioVigencia { get { return FindViewById<TextView>(Resource.Id.ovLBL_DataInicioVigencia); } }
        TextView ovTXT_DataInicioVigencia { get { return FindViewById<TextView>(Resource.Id.ovTXT_DataInicioVigencia); } }
        TextView ovLBL_DataFimVigencia { get { return FindViewById<TextView>(Resource.Id.ovLBL_DataFimVigencia); } }
        TextView ovTXT_DataFimVigencia { get { return FindViewById<TextView>(Resource.Id.ovTXT_DataFimVigencia); } }
        TableLayout ovTBL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTBL_Parent); } }
        #endregion

        public ClassificacaoActivity() : base(TZ.TXT_CLASSIFICACAO(), "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // When FechandoActivity reports true, the method returns before SetContentView, so
                // none of the views below exist for the rest of this call.
                if (FechandoActivity())
                {
                    return;
                }

                SetContentView(Resource.Layout.parceiro_classificacao_detail);

                // configura os títulos dos labels
                ovLBL_ItemClassificacao.Text = TZ.TXT_ITEM_DE_CLASSIFICACAO();
                ovLBL_Classificacao.Text = TZ.TXT_CLASSIFICACAO();
                ovLBL_DataInicioVigencia.Text = TZ.TXT_DATAINICIOVIGENCIA();
                ovLBL_DataFimVigencia.Text = TZ.TXT_DATAFIMVIGENCIA();

                // configura os eventos click dos componentes da tela
                ovTXT_ItemClassificacao.Click += ovTXT_ItemClassificacao_Click;
                ovTXT_Classificacao.Click += ovTXT_Classificacao_Click;
                ovTXT_ClassificacaoPrincipal.Click += ovTXT_ClassificacaoPrincipal_Click;

                // Collects the form fields from the table. ValidarTela later passes the same
                // FormElements to fv.Validate.
                FormElements = el.ItensMenu(ovTBL_Parent);

                // Omite a exibição dos campos que não contém validação
                fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);

                //Recupera o parametro recebido da tela anterior
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDParceiroClassificacao")))
                {
                    // A non-numeric extra makes Convert.ToInt64 throw, which lands in the catch
                    // below before any loading starts.
                    IDParceiroClassificacao = Convert.ToInt64(Intent.GetStringExtra("IDParceiroClassificacao"));
                }

                //chama o método para carregar os dados na tela
                CarregarParceiroClassificacao();
            }
            catch (Exception ex)
            {
                // Reports the failure to telemetry and shows the exception text; the activity
                // stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
            }
        }

        /// <summary>
        /// OnCreate calls this without awaiting it, so an exception thrown here after the first
        /// await is caught and reported here, not by the try block in OnCreate.
        /// </summary>
        private async Task CarregarParceiroClassificacao()
        {
            try
            {
                // The progress indicator is turned off on both the success and the failure path
                // below.
                SetProgressBarIndeterminateVisibility(true);

                //verifica se é alteração
                if (IDParceiroClassificacao != -1)
                {
                    //recupera o objeto
                    ParceiroClassificacao = await new ParceiroClassificacaoBO().GetAsync(IDParceiroClassificacao);

                    //Popula os campos na tela
                    ovTXT_ItemClassificacao.Text = ParceiroClassificacao.ItemClassificacaoParceiroEntidade?.Descricao;
                    // In edit mode the item, classification and start date are locked. Only the
                    // end date and the principal flag stay editable.
                    ovTXT_ItemClassificacao.Enabled = false;
                    ovTXT_Classificacao.Text = ParceiroClassificacao.ClassificacaoParceiroEntidade?.Descricao;
                    ovTXT_Classificacao.Enabled = false;
                    ovTXT_DataInicioVigencia.Text = ParceiroClassificacao.DataInicioVigencia.ToShortDateString();
                    ovTXT_DataInicioVigencia.Enabled = false;
                    // DataFimVigencia is nullable; when it is null the null-conditional call
                    // leaves the field empty rather than throwing.
                    ovTXT_DataFimVigencia.Text = ParceiroClassificacao.DataFimVigencia?.ToShortDateString();
                    // Uses the same sim/nao resource strings that
                    // ovTXT_ClassificacaoPrincipal_Click compares against, so the displayed text
                    // and the flag stay consistent.
                    ovTXT_ClassificacaoPrincipal.Text = ParceiroClassificacao.Principal ? GetString(Resource.String.sim) : GetString(Resource.String.nao);
                }
                else
                {
                    // A new entry starts with no item or classification, which makes the
                    // classification picker refuse to open until an item is chosen.
                    ParceiroClassificacao = new ParceiroClassificacao();
                    ovTXT_ClassificacaoPrincipal.Text = GetString(Resource.String.nao);
                }

                SetProgressBarIndeterminateVisibility(false);
            }
            catch (Exception ex)
            {
                // Hides the progress indicator first so it does not stay spinning behind the error
                // message.
                SetProgressBarIndeterminateVisibility(false);
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        #region Events

        /// <summary>
        /// Offers only the classifications that belong to the item already chosen, so it depends on
        /// ovTXT_ItemClassificacao_Click having run, or on a loaded entry.
        /// </summary>
        private void ovTXT_Classificacao_Click(object sender, EventArgs e)
        {
            try
            {
                // Guard: without an item there is no id to filter the classification list by, so
                // the user is asked to fill in the item first.
                if (ParceiroClassificacao.ItemClassificacaoParceiroEntidade == null)
                {
                    DCUtils.MostraMensagem("", TZ.MSG_PREENCHA_O_ITEM_DE_CLASSIFICACAO());
                    return;
                }

                // monta a lista com os valores de classificação
                var lista = new ClassificacaoParceiroBO().CarregarListClassificacaoParceiro(
                    ParceiroClassificacao.ItemClassificacaoParceiroEntidade.IDItemClassificacaoParceiro);

                // monta o seletor
                this.abreSeletorPopup<DBNull>(TZ.TXT_ITEM_DE_CLASSIFICACAO(),
                    lista,
                    (View)sender,
                    (object s1, AdapterView.ItemClickEventArgs e1) =>
                    {
                        // recupera o item que foi selecionado na tela
                        ClassificacaoParceiro classificacaoParceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClassificacaoParceiro>();

                        //preenche os campos na tela
                        ovTXT_Classificacao.Text = classificacaoParceiroSelecionado.Descricao;

                        // Keeps the id and the entity in step, because Salvar sends the whole
                        // entity.
                        ParceiroClassificacao.IDClassificacaoParceiro = classificacaoParceiroSelecionado.IDClassificacaoParceiro;
                        ParceiroClassificacao.ClassificacaoParceiroEntidade = classificacaoParceiroSelecionado;
                    }, () =>
                    {
                        return DBNull.Value;
                    }, null, (s1, e1) =>
                    {
                        // seta nulo nao selecionado
                        ParceiroClassificacao.ClassificacaoParceiroEntidade = null;
                        // Clearing the selection resets the id to -1, the same "nothing chosen"
                        // value the item picker uses.
                        ParceiroClassificacao.IDClassificacaoParceiro = -1;
                    });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Lists the active classification items, passing an empty container list to
        /// GetItemClassificacaoParceiroAtivas.
        /// </summary>
        private void ovTXT_ItemClassificacao_Click(object sender, EventArgs e)
        {
            try
            {
                // monta a lista com os valores de item de classificacao
                List<ItemClassificacaoParceiro> lista = new ItemClassificacaoParceiroBO()
                    .GetItemClassificacaoParceiroAtivas(new List<ConteinerItemEVigenciaClassificao>());

                // monta o seletor
                this.abreSeletorPopup<DBNull>(TZ.TXT_ITEM_DE_CLASSIFICACAO(),
                    lista,
                    (View)sender,
                    (object s1, AdapterView.ItemClickEventArgs e1) =>
                    {
                        // recupera o item que foi selecionado na tela
                        ItemClassificacaoParceiro itemclassiSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<ItemClassificacaoParceiro>();

                        //preenche os campos na tela
                        ovTXT_ItemClassificacao.Text = itemclassiSelecionada.Descricao;

                        // A new item invalidates any earlier classification, since classifications
                        // are filtered by item. The entity is nulled, the id set to -1 and the
                        // text cleared.
                        ParceiroClassificacao.ItemClassificacaoParceiroEntidade = itemclassiSelecionada;
                        ParceiroClassificacao.ClassificacaoParceiroEntidade = null;
                        ParceiroClassificacao.IDClassificacaoParceiro = -1;

                        //Limpa o campo "classificação"
                        ovTXT_Classificacao.Text = "";
                    }, () =>
                    {
                        return DBNull.Value;
                    }, null, (s1, e1) =>
                    {
                        // seta nulo nao selecionado
                        ParceiroClassificacao.ItemClassificacaoParceiroEntidade = null;
                        ParceiroClassificacao.ClassificacaoParceiroEntidade = null;
                        ParceiroClassificacao.IDClassificacaoParceiro = -1;

                        //Limpa o campo "classificação"
                        ovTXT_Classificacao.Text = "";
                    });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Inflates the form toolbar and makes only the save entry visible here.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            this.MenuInflater.Inflate(Resource.Menu.toolbar_form, menu);
            var options = menu.FindItem(Resource.Id.menu_salvar);
            options.SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_salvar:
                    // The save task is not awaited and runs on its own. ValidarESalvar and the
                    // confirmation callback catch and report their own exceptions.
                    if (ValidarTela())
                        _ = ValidarESalvar();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns false when the framework validation fails or the end date is before the start
        /// date. On success it has already copied both parsed dates into ParceiroClassificacao.
        /// </summary>
        public bool ValidarTela()
        {
            if (!fv.Validate(FormElements))
                return false;


            // Reads .Value without a check, so this line relies on fv.Validate having already
            // rejected an empty or unparsable start date.
            ParceiroClassificacao.DataInicioVigencia = ovTXT_DataInicioVigencia.Text.Trim().ParseDateTime().Value;

            ParceiroClassificacao.DataFimVigencia = ovTXT_DataFimVigencia.Text.Trim().ParseDateTime();
            if (ParceiroClassificacao.DataFimVigencia.HasValue)
            {
                // Compares dates only, ignoring time. A start of 10/03 with an end of 09/03 is
                // rejected, while a start and end on the same day pass.
                if (ParceiroClassificacao.DataFimVigencia.Value.Date < ParceiroClassificacao.DataInicioVigencia.Date)
                {
                    DCUtils.MostraMensagem("", TZ.MSG_DATA_INICIO_VIGENCIA_NAO_PODE_SER_MAIOR_QUE_FIM());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the partner's classification container. If this entry is principal and another
        /// entry of the partner is also principal, it asks for confirmation before demoting the
        /// others. Every other path goes straight to Salvar.
        /// </summary>
        private async Task ValidarESalvar()
        {
            try
            {
                SetProgressBarIndeterminateVisibility(true);

                //Recupera as classificações do parceiro que estão ativas
                ContainerFiltroParceiroClassificacao filtro = new ContainerFiltroParceiroClassificacao();
                // Filters by the partner currently held in RegraParceiro.parceiro, the same
                // partner whose fields PrepareValidation used.
                filtro.IDParceiro = RegraParceiro.parceiro.idParceiro;

                // PCP can be null when the partner has no container yet. For a new entry Salvar
                // then builds one.
                ParceiroClassificacaoParceiro PCP = await new ParceiroClassificacaoParceiroBO().GetParceiroClassificacaoAndroidAsync(filtro);

                //2 - Recupera as classificações que o parceiro tem e compara com
                //recupera as classificações ativas do parceiro
                // se tiver classificações e a classificação que for salvar for a principal, onfirma o salvamento com o usuario
                if (PCP != null && ParceiroClassificacao.Principal)
                {
                    var ListParceiroClassificacao = await new ParceiroClassificacaoParceiroBO().CarregarParceiroClassificacoesAsync(PCP.IDParceiroClassificacaoParceiro);

                    // Excludes this entry by id so that an entry which is already principal does
                    // not trigger the prompt on itself. For example, with stored entries 5
                    // (principal) and 7, saving 7 as principal finds 5.
                    if (ListParceiroClassificacao != null && ListParceiroClassificacao.Count > 0 && ListParceiroClassificacao.Any(x => x.IDParceiroClassificacao != ParceiroClassificacao.IDParceiroClassificacao && x.Principal))
                    {
                        // Hides the progress indicator before the dialog, since nothing happens
                        // until the user answers. Cancelling leaves it hidden and saves nothing.
                        SetProgressBarIndeterminateVisibility(false);
                        // The confirmation callback runs after this method has returned, so it
                        // catches and reports its own exceptions.
                        this.abreConfirmacao(
                            Resource.Drawable.icone_principal,
                            GetString(Resource.String.msg_atualizacao_ovTXT_ClassificacaoPrincipal_sim_nao),
                            async (s2, e2) =>
                            {
                                try
                                {
                                    SetProgressBarIndeterminateVisibility(true);
                                    // The other principal entries are demoted and saved first, and
                                    // only then is this entry saved. If one of those saves fails,
                                    // the demotions already made remain, and this entry is not
                                    // saved.
                                    await AtualizarClassificacaoPrincipal(ListParceiroClassificacao.Where(x => x.IDParceiroClassificacao != ParceiroClassificacao.IDParceiroClassificacao && x.Principal).ToList());
                                    //atualiza as classificações no banco de dados
                                    await Salvar(PCP);
                                }
                                catch (Exception ex2)
                                {
                                    SetProgressBarIndeterminateVisibility(false);
                                    DCUtils.MostraMensagem("", $"ex.Message: {ex2.Message}");
                                    DCUtils.EnviaInsights(ex2);
                                }
                            },
                            (s2, e2) => { });
                    }
                    else
                    {
                        await Salvar(PCP);
                    }
                }
                else
                {
                    //atualiza as classificações no banco de dados
                    await Salvar(PCP);
                }
            }
            catch (Exception ex)
            {
                SetProgressBarIndeterminateVisibility(false);
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Sets Principal to false on each entry in the list, changing the list's objects in place.
        /// Each one is saved in turn, and the next save starts only after the previous one
        /// completes.
        /// </summary>
        private async Task AtualizarClassificacaoPrincipal(List<ParceiroClassificacao> ListParceiroClassificacao)
        {
            foreach (var parceiroClassificacao in ListParceiroClassificacao)
            {
                parceiroClassificacao.Principal = false;
                await new ParceiroClassificacaoBO().SalvarAsync(parceiroClassificacao);
            }
        }

        /// <summary>
        /// In edit mode it saves the entity alone. In create mode it wraps the entity with the
        /// partner container in a ConteinerListClassificacaoParceiro and interprets the reply. The
        /// activity returns Result.Ok and closes only on success.
        /// </summary>
        private async Task Salvar(ParceiroClassificacaoParceiro PCP)
        {
            try
            {
                // Edit path: the container is not used, so PCP is ignored here.
                if (IDParceiroClassificacao != -1)
                {
                    await new ParceiroClassificacaoBO().SalvarAsync(ParceiroClassificacao);
                    SetResult(Result.Ok);
                    Finish();
                }
                else
                {
                    ConteinerListClassificacaoParceiro par = new ConteinerListClassificacaoParceiro();
                    par.ListParceiro = new List<ParceiroClassificacaoParceiro>();

                    if (PCP == null)
                    {
                        // First classification for this partner: a new active container is created
                        // for the current partner id.
                        PCP = new ParceiroClassificacaoParceiro();
                        PCP.IDParceiro = RegraParceiro.parceiro.idParceiro;
                        PCP.Ativo = true;
                    }
                    // Attaches the full partner entity to the container, whether the container was
                    // loaded or just created.
                    PCP.ParceiroEntidade = await new ParceiroBO().GetAsync(PCP.IDParceiro);
                    par.ListParceiro.Add(PCP);

                    par.ListParceiroClassificacao = new List<ParceiroClassificacao>();
                    par.ListParceiroClassificacao.Add(ParceiroClassificacao);

                    // The reply is an object that is either a string or a
                    // ConteinerInconscistencia, and it is handled by type below.
                    var retorno = await new ParceiroClassificacaoParceiroBO().SalvarAsync(par, false);

                    SetProgressBarIndeterminateVisibility(false);

                    if (retorno.GetType() == typeof(String))
                    {
                        // Only the exact text "OK" counts as success. Any other string is shown to
                        // the user as the error.
                        if ((String)retorno == "OK")
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                        else
                            DCUtils.MostraMensagem("", retorno);
                    }
                    else
                    {
                        ConteinerInconscistencia inconscistencias = (ConteinerInconscistencia)retorno;
                        // Shows only the first inconsistency in the list.
                        DCUtils.MostraMensagem("", inconscistencias.ListInconscistencias[0].Descricao);
                    }
                }
            }
            catch (Exception ex)
            {
                SetProgressBarIndeterminateVisibility(false);
                DCUtils.MostraMensagem("", $"ex.Message: {ex.Message}");
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Offers the nao/sim strings in that order. The choice is written into the tapped field
        /// and mapped onto ParceiroClassificacao.Principal.
        /// </summary>
        private void ovTXT_ClassificacaoPrincipal_Click(object sender, EventArgs e)
        {
            var lista = new List<string> {
                GetString(Resource.String.nao),
                GetString(Resource.String.sim)
                };

            this.abreSeletorPopup<DBNull>(GetString(Resource.String.principal),
                lista,
                (View)sender,
                (object s1, AdapterView.ItemClickEventArgs e1) =>
                {
                    //preenche os campos na tela
                    ((EditText)sender).Text = e1.Parent.GetItemAtPosition(e1.Position).ToString();

                    // Any text other than the sim resource string, including nao, sets Principal
                    // to false.
                    if (((EditText)sender).Text.Equals(GetString(Resource.String.sim)))
                        ParceiroClassificacao.Principal = true;
                    else
                        ParceiroClassificacao.Principal = false;
                }, () =>
                {
                    return DBNull.Value;
                }, null, null);
        }
        #endregion
    }
}
