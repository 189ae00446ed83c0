/*
 * Lists a user's sales orders filtered by an optional partner, a start date and an optional
 * status, and turns a long-pressed order into a PDF report. The partner and status pickers only
 * fill the fields ParceiroSelecionado and statusDescricao. The search button reads those fields
 * when it builds the query, and its results feed the list adapter. A long press on a result hands
 * that order to MontaRelatorio, which builds the PDF with the two checkbox options and opens it in
 * a viewer.
 */
using Android.OS;
using Android.Widget;
using Android.Views;

using com.pelnedex.crm.activities.pedidovenda;
using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using Android.App;
using Android.Runtime;

namespace com.pelnedex.crm.activities.pedidovendaporprofissional
{
    [Activity(Label = "PedidoVendaPorProfissionalActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.Orientation)]
    public class PedidoVendaPorProfissionalActivity : CRMActivity
    {
        /// <summary>
        /// Holds the partners loaded by the most recent opening of the partner picker; each opening
        /// replaces it.
        /// </summary>
        List<Parceiro> listSelectorParceiro;
        /// <summary>
        /// Stays null until a partner is picked and keeps the last pick; the search passes its id,
        /// or null when nothing was picked.
        /// </summary>
        Parceiro ParceiroSelecionado;
        /// <summary>
        /// Upper-case status code sent to the query, or null for no status filter; only the status
        /// picker callbacks set it.
        /// </summary>
        string statusDescricao;

        TableLayout ovParent { get { return FindViewById<TableLayout>(Resource.Id.ovParent); } }
        TextView ovLBL_Produtor { get { return FindViewById<TextView>(Resource.Id.ovLBL_Produtor); } }
        CustomFormEditText ovTXT_Produtor { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produtor); } }
        CustomFormEditText ovTXT_DataInicio { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicio); } }
        CustomFormEditText ovTXT_Status { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Status); } }
        CheckBox ovCKB_Assinatura { get { return FindViewById<CheckBox>(Resource.Id.ovCKB_Assinatura); } }
        Button ovBTN_Buscar { get { return FindViewById<Button>(Resource.Id.ovBTN_Buscar); } }
        ListView ovLV_Pedidos { get { return FindViewById<ListView>(Resource.Id.ovLV_Pedidos); } }
        CheckBox ovCKB_Simplificado { get { return FindViewById<CheckBox>(Resource.Id.ovCKB_Simplificado); } }

        private string NomenclaturaParceiro
        {
            // The partner label text comes from MobileContext, which is given the default singular
            // word from resources as a base.
            get { return MobileContext.Instance.getNomenclaturaProdutor(Resources.GetString(Resource.String.parceiro_singular)); }
        }

        public PedidoVendaPorProfissionalActivity() : base(Resource.String.act_pedidovendaporprofissional_title, string.Empty) { }

        // Repositories
        PedidoVendaRepository PedidoVendaDAO = PedidoVendaRepository.Instance;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the activity is closing, this returns before the layout is set, so none of the
            // views or handlers below exist.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.Activity_PedidoVendaPorProfissional);

            ovLBL_Produtor.Text = NomenclaturaParceiro;

            FormElements = el.ItensMenu(ovParent, false, false, false);

            ovTXT_Status.Click += OvTXT_Status_Click;
            ovTXT_Produtor.Click += OvTXT_Produtor_Click;
            ovBTN_Buscar.Click += OvBTN_Buscar_Click;
            ovLV_Pedidos.ItemLongClick += OvLV_Pedidos_ItemLongClick;

            FormElements = el.ItensMenu(ovParent, false, false, false);
            fv.PrepareValidation(FormElements);
        }

        private void OvLV_Pedidos_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            Java.Lang.Object itemAtPosition = e.Parent.GetItemAtPosition(e.Position);
            PedidoVenda PedidoSelecionado = ObjectTypeHelper.Cast<PedidoVenda>(itemAtPosition);
            MontaRelatorio(PedidoSelecionado);
        }

        private void OvBTN_Buscar_Click(object sender, EventArgs e)
        {
            // The search runs only when the form validation prepared in OnCreate passes.
            if (!fv.Validate(FormElements)) return;

            var data = ovTXT_DataInicio.Text.ParseDateTime();

            // With no partner picked, the id is null; an empty or null status becomes an empty
            // string, otherwise it is upper-cased.
            List<PedidoVenda> ListaPedidoPorProfissional = this.PedidoVendaDAO.GetPedidosDeVendaPorProfissional(CRM.DAO.Contexto.Instance.IDUsuario,
                ParceiroSelecionado?.idParceiro,
                Convert.ToDateTime(data),
                !string.IsNullOrEmpty(statusDescricao) ? statusDescricao.ToUpper() : string.Empty);

            // Each search builds a new adapter, so the list shows only the latest results.
            ovLV_Pedidos.Adapter = new PedidoVendaPorProfissionalAdapter(this, ListaPedidoPorProfissional);
        }

        private async void OvTXT_Produtor_Click(object sender, EventArgs e)
        {
            // Loads the current user's partners through a helper that is also given the tapped
            // field.
            var resultado = await DroidUtils.EditTextTask(async () => await ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(null, "", true),
                (EditText)sender);

            listSelectorParceiro = resultado;

            this.abreSeletorPopup<DBNull>(NomenclaturaParceiro,
                    listSelectorParceiro,
                    (View)sender,
                    (s1, e1) =>
                    {
                        Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                        // The selection callback keeps the cast result and writes its name into
                        // the field only when the cast gave a non-null partner.
                        ParceiroSelecionado = ObjectTypeHelper.Cast<Parceiro>(item);

                        if (ParceiroSelecionado != null)
                            ovTXT_Produtor.Text = ParceiroSelecionado.nome;
                    },
                    () => DBNull.Value
            );
        }

        private void OvTXT_Status_Click(object sender, EventArgs e)
        {
            // Reads the status names from the array resource into a plain list of strings.
            ArrayAdapter adapter = ArrayAdapter.CreateFromResource(this,
                            Resource.Array.pedido_Status,
                            Android.Resource.Layout.SimpleSpinnerItem);

            List<string> statusPedido = new List<string>();

            for (int i = 0; i < adapter.Count; i++)
                statusPedido.Add((string)adapter.GetItem(i));

            this.abreSeletorPopup<DBNull>(Resource.String.status_pedido,
                    statusPedido.Where(s => s != GetString(Resource.String.status_pedido_aprovacao_aguardando_traducao)).ToList(),
                    (View)sender,
                    (s1, e1) =>
                    {
                        String item = e1.Parent.GetItemAtPosition(e1.Position).ToString();
                        ovTXT_Status.Text = item;

                        // Position 0 clears the filter and positions 1 to 7 set a fixed code. For
                        // example, picking the third entry (position 2) sends "BLOQUEADO". Any
                        // position above 7 leaves the previous value unchanged.
                        switch (e1.Position)
                        {
                            case 0:
                                statusDescricao = null;
                                break;
                            case 1:
                                statusDescricao = "APROVADO";
                                break;
                            case 2:
                                statusDescricao = "BLOQUEADO";
                                break;
                            case 3:
                                statusDescricao = "ATENDIDO";
                                break;
                            case 4:
                                statusDescricao = "PARC. ATEND.";
                                break;
                            case 5:
                                statusDescricao = "CANCELADO";
                                break;
                            case 6:
                                statusDescricao = "EM ABERTO";
                                break;
                            case 7:
                                statusDescricao = "FINALIZADO";
                                break;
                        }
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        // The last callback given to the popup resets the status filter to null.
                        statusDescricao = null;
                    }
            );
        }

        void MontaRelatorio(PedidoVenda Pedido)
        {
            // A null order shows the error message and stops here.
            if (Pedido == null)
            {
                DCUtils.MostraMensagem(string.Empty,
                        "Não foi possível recuperar os dados do Pedido selecionado. Por gentileza, entre em contato com o Administrador do Sistema.",
                        (DCMessagePosition)DCMessagePositionConst.Bottom);

                return;
            }

            // The file is named after the order code, so code 123 gives "PedidoVenda_123.pdf"; the
            // signature and simplified checkboxes are read at this moment.
            var obj = new PedidoVendaPorProfissionalPDF(this,
                                string.Format("PedidoVenda_{0}.pdf", Pedido.codigo),
                                ovCKB_Assinatura.Checked,
                                ovCKB_Simplificado.Checked);

            // BeginPDF runs before the try, and EndPDF in the finally runs whether building the
            // report or starting the viewer succeeds or throws.
            obj.BeginPDF();
            try
            {
                obj.CreateReport(Pedido);
                this.StartActivity(obj.GetIntent());
            }
            catch (Exception)
            {
                DCUtils.MostraMensagem(string.Empty, "No Application Available to View PDF", (DCMessagePosition)DCMessagePositionConst.Bottom);
            }
            finally
            {
                obj.EndPDF();
            }
        }
    }
}
