/*
 * Creates, edits or deletes one location restriction, made of a type picked from a popup list, a
 * start date and an optional end date. OnCreate decides between new and existing from the
 * idLocalRestricao extra. PreencheDados then copies an existing record from
 * RegraLocal.local.listLocalRestricao, which the list screen fills. After that, the types load
 * asynchronously, and the picker and form validation are set up. Saving validates the form, checks
 * the date order and rejects periods that overlap another record of the same type for the
 * location. It then hands the record to RegraLocalTipoRestricao.SalvarOuAtualizar. A successful
 * save, or a confirmed delete, returns Result.Ok and closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.localtiporestricao;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.localtiporestricao;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.localtiporestricao;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tiporestricaolocalparceiro;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.local;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using Activity = Android.App.Activity;


namespace com.pelnedex.crm.activities.local
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "RestricaoLocalParceiroActivity")]
    public class RestricaoLocalParceiroActivity : CRMActivity
    {
        /// <summary>
        /// Null until the user picks a type or PreencheDados rebuilds it from an existing record.
        /// Saving reads its id and description.
        /// </summary>
        private TipoRestricaoLocalParceiro tipoRestricaoLocalParceiroSelecionado = null;
        private List<TipoRestricaoLocalParceiro> listTipoRestricao;
        /// <summary>
        /// For an existing record, this starting object is replaced in PreencheDados by the
        /// matching instance from the shared list.
        /// </summary>
        private LocalTipoRestricao localTipoRestricao = new LocalTipoRestricao();
        /// <summary>
        /// Passed by reference to abreConfirmacao, which may keep the dialog builder in this field.
        /// </summary>
        private AlertDialog.Builder builder = null;
        private ILocalTipoRestricaoRepository localRestricaoRepo = LocalTipoRestricaoRepository.Instance;

        public RestricaoLocalParceiroActivity() : base(2131558936, "RestricaoLocalParceiro", false, false)
        {
        }

        private TableLayout ovTL_Parent { get => FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }
        private CustomFormEditText ovTXT_TipoRestricaoLocal { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoRestricaoLocal); }
        private CustomFormEditText ovTXT_DataInicioVigencia { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicioVigencia); }
        private CustomFormEditText ovTXT_DataFimVigencia { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFimVigencia); }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.AF_RestricaoLocalParceiro);

            var localRestricao = Intent.GetStringExtra("idLocalRestricao");
            // A non-empty id marks the record as existing. The empty string sent by the list's new
            // button marks it as new.
            if (!string.IsNullOrEmpty(localRestricao))
            {
                localTipoRestricao.IDLocalTipoRestricao = Convert.ToInt64(Intent.GetStringExtra("idLocalRestricao"));
                localTipoRestricao.novo = false;
            }
            else
            {
                localTipoRestricao.novo = true;
            }

            var localId = Intent.GetStringExtra("idLocal");
            // idLocal arrives only with new records. An existing record gets its location from the
            // copy made in PreencheDados.
            if (!string.IsNullOrEmpty(localId))
            {
                localTipoRestricao.IDLocal = Convert.ToInt64(Intent.GetStringExtra("idLocal"));
            }

            // Runs before the await, so the fields of an existing record are filled before the
            // type list loads.
            PreencheDados();

            // Until this load completes, no click handler is attached, so tapping the type field
            // opens no picker.
            listTipoRestricao = await localRestricaoRepo.FindListaTipoRestricaoLocalParceiroAsync();
            ovTXT_TipoRestricaoLocal.Click += OvTXT_TipoRestricaoLocal_Click;

            // The form elements are kept in static fields of CRMActivity. Save validation reads
            // them back, so they must be prepared here before saving.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovTL_Parent, false, false, false);
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true, null);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.AA_ConsultaParceiro, menu);
            menu.FindItem(Resource.Id.ovMI_Salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            // Any id other than -1 counts as an existing record. In that case delete is shown, and
            // the type and start date are locked so that only the end date can change.
            if (localTipoRestricao.IDLocalTipoRestricao != -1)
            {
                menu.FindItem(Resource.Id.ovMI_Excluir).SetVisible(true);
                ovTXT_TipoRestricaoLocal.Enabled = false;
                ovTXT_DataInicioVigencia.Enabled = false;
            }
            else
            {
                menu.FindItem(Resource.Id.ovMI_Excluir).SetVisible(false);
                ovTXT_TipoRestricaoLocal.Enabled = true;
                ovTXT_DataInicioVigencia.Enabled = true;
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ovMI_Excluir:
                    // On confirmation, the restriction is deleted by id and the message from
                    // result.Item2 is shown. The screen then returns Ok and closes. The negative
                    // handler does nothing.
                    this.abreConfirmacao(ref builder, Resource.String.notificacao_alerta_titulo,
                        Resource.String.excluir_mensagem,
                        (s1, e1) =>
                        {
                            var result = RegraLocalTipoRestricao.Excluir(localTipoRestricao.IDLocalTipoRestricao, true);
                            DCUtils.MostraMensagem(string.Empty, result.Item2, DCMessagePosition.Bottom);
                            SetResult(Result.Ok);
                            Finish();
                        }, (s1, e1) =>
                        {
                        }, false, false);
                    break;
                case Resource.Id.ovMI_Salvar:
                    // The screen stays open when validation, the date checks or the save fail.
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            if (!CRMActivity.fv.Validate(CRMActivity.FormElements)) return false;

            // The dates are parsed with the current culture, in the same short format that
            // PreencheDados writes.
            var dataInicio = Convert.ToDateTime(ovTXT_DataInicioVigencia.Text);
            // When the end field is empty, the record's current end date is kept, and the
            // start/end order check below is skipped.
            var dataFim = localTipoRestricao.DataFimVigencia;
            if (!string.IsNullOrEmpty(ovTXT_DataFimVigencia.Text))
                dataFim = Convert.ToDateTime(ovTXT_DataFimVigencia.Text);

            if (!string.IsNullOrEmpty(ovTXT_DataFimVigencia.Text))
            {
                if (dataInicio > dataFim)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.data_inicio_maior_que_data_fim, DCMessagePosition.Bottom);
                    return false;
                }
            }

            // Compares against every stored restriction of this location that has the selected
            // type.
            var listaRestricao = localRestricaoRepo.GetLocalTipoRestricao(localTipoRestricao.IDLocal).Where(x => x.IDTipoRestricaoLocalParceiro == tipoRestricaoLocalParceiroSelecionado.IDTipoRestricaoLocalParceiro).ToList();
            // The record's own id is skipped, so editing a record does not conflict with its
            // stored version.
            foreach (var item in listaRestricao)
            {
                // Conflict means the two periods overlap, e.g. 10/03–15/04 against 01/03–31/03.
                // A missing end date counts as an open-ended period.
                if (localTipoRestricao.IDLocalTipoRestricao != item.IDLocalTipoRestricao && (item.DataFimVigencia == null || dataInicio <= item.DataFimVigencia) && (dataFim == null || dataFim >= item.DataInicioVigencia))
                {
                    DCUtils.MostraMensagem(string.Empty, $"Já existe uma restrição com o tipo {tipoRestricaoLocalParceiroSelecionado.Descricao} vigente", DCMessagePosition.Bottom);
                    return false;
                }
            }

            // DataHoraCadastro is reset to now on every save. This moves the record to the top of
            // the list screen, which sorts by that field descending.
            localTipoRestricao.IDTipoRestricaoLocalParceiro = tipoRestricaoLocalParceiroSelecionado.IDTipoRestricaoLocalParceiro;
            localTipoRestricao.DescricaoTipoRestricaoParceiro = tipoRestricaoLocalParceiroSelecionado.Descricao;
            localTipoRestricao.DataInicioVigencia = dataInicio;
            localTipoRestricao.DataFimVigencia = dataFim;
            localTipoRestricao.DataHoraCadastro = DateTime.Now;

            // Item1 carries the success flag returned to the caller, and Item2 the message shown
            // to the user.
            var resultado = RegraLocalTipoRestricao.SalvarOuAtualizar(localTipoRestricao, true);
            DCUtils.MostraMensagem(string.Empty, resultado.Item2, DCMessagePosition.Bottom);

            return resultado.Item1;
        }

        /// <summary>
        /// Does nothing for new records. For existing ones, it finds the record by id in the shared
        /// list. When no entry matches, FirstOrDefault yields null, the next line throws, and the
        /// catch reports the exception and shows its message.
        /// </summary>
        private void PreencheDados()
        {
            if (localTipoRestricao.novo)
                return;

            try
            {
                localTipoRestricao = RegraLocal.local.listLocalRestricao.Where(s => s.IDLocalTipoRestricao == localTipoRestricao.IDLocalTipoRestricao).FirstOrDefault();
                // Rebuilds the selection from the stored id and description, so an edit can be
                // saved without reopening the picker.
                tipoRestricaoLocalParceiroSelecionado = new TipoRestricaoLocalParceiro
                {
                    IDTipoRestricaoLocalParceiro = localTipoRestricao.IDTipoRestricaoLocalParceiro,
                    Descricao = localTipoRestricao.DescricaoTipoRestricaoParceiro
                };

                ovTXT_TipoRestricaoLocal.Text = localTipoRestricao.DescricaoTipoRestricaoParceiro;
                ovTXT_DataInicioVigencia.Text = localTipoRestricao.DataInicioVigencia.ToShortDateString();
                // A null end date leaves the field empty.
                ovTXT_DataFimVigencia.Text = localTipoRestricao.DataFimVigencia?.ToShortDateString();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.Bottom);
            }
        }

        private void OvTXT_TipoRestricaoLocal_Click(object sender, EventArgs e)
        {
            // Opens a popup over the type list. Choosing an item stores it as the selection and
            // shows its description. The clear handler resets both the selection and the field to
            // null, which leaves nothing selected for saving.
            abreSeletorPopup(Resource.String.ovLBL_Local_Tipo_Restricao,
                listTipoRestricao,
                (View)sender,
                new EventHandler<AdapterView.ItemClickEventArgs>((s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    tipoRestricaoLocalParceiroSelecionado = item.Cast<TipoRestricaoLocalParceiro>();
                    ovTXT_TipoRestricaoLocal.Text = tipoRestricaoLocalParceiroSelecionado.Descricao;
                }), () =>
                {
                    return DBNull.Value;
                }, null, new EventHandler<DialogClickEventArgs>((s1, e1) =>
                {
                    tipoRestricaoLocalParceiroSelecionado = null;
                    ovTXT_TipoRestricaoLocal.Text = null;
                }), null, true, false);
        }
    }
}
