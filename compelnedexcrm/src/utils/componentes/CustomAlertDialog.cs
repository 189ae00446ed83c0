/*
 * Shows a filter dialog that lets the user pick a partner ("produtor") and/or a date ("data") and
 * collects the choices in a list keyed by Chave. On each Show it inflates the layout, reveals one
 * row per key in filters, prefills each row from retorno and wires handlers. The handlers write
 * into retorno through SetRetorno as soon as a choice is made. filters must be set before Show,
 * and the caller reads the results back with GetFilterValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.utils.componentes
{
    public class CustomAlertDialog : AlertDialog
    {
        private Context _context;
        private View _convertView;

        /// <summary>
        /// Keys of the filter rows to reveal; keys other than "produtor" and "data" are skipped by
        /// the switch. It must be non-null before Show, since ConfigureFilters iterates it.
        /// </summary>
        public List<string> filters { get; set; }
        /// <summary>
        /// When the constructor receives a list, this field points at that same list, so every
        /// later change through SetRetorno is visible to the caller's reference.
        /// </summary>
        public List<ItemRetorno> retorno = new List<ItemRetorno>();

        public CustomAlertDialog(Context context, List<ItemRetorno> filterChanged) : base(context)
        {
            _context = context;

            // A null argument keeps the empty default, so the later Count checks and Add calls
            // need no null handling.
            if (filterChanged != null)
            {
                retorno = filterChanged;
            }
        }

        /// <summary>
        /// The view is inflated before OpenDialog because ConfigureFilters looks up its rows and
        /// fields in _convertView; each Show builds fresh views and handlers.
        /// </summary>
        public override void Show()
        {
            // Launch dialog to this view
            _convertView = LayoutInflater.Inflate(Resource.Layout.filter_alert_dialog, null);
            OpenDialog();

            // Show the dialog
            base.Show();
        }

        private void OpenDialog()
        {
            //Carrega os filtros disponíveis para exibição
            ConfigureFilters();

            SetView(_convertView);
            SetCancelable(true);
            SetTitle(Resource.String.tela_filter);
            // Cancel only dismisses; choices were already stored in retorno when picked, so
            // cancelling does not undo them.
            SetButton2(_context.GetString(Resource.String.btn_cancel), (sender, args) => { ((AlertDialog)sender).Dismiss(); });
        }

        private void ConfigureFilters() //Verifica se o filtro está ativado. Caso sim, popula os campos com os dados a serem exibidos.
        {
            foreach (var filter in filters)
            {


                switch (filter)
                {
                    case "produtor":

                        var ovTXT_Produtor = _convertView.FindViewById<AutoCompleteTextView>(Resource.Id.ovTXT_Produtor);

                        if (retorno.Count > 0)
                        {
                            // The loop does not break, so if several entries share the key
                            // "produtor", the last one's Descricao ends up in the field.
                            foreach (var item in retorno)
                            {
                                if (item.Chave == "produtor")
                                {
                                    ovTXT_Produtor.Text = item.Descricao;
                                }
                            }
                        }

                        IParceiroRepository _parceiroRepository = ParceiroRepository.Instance;

                        // An empty search name and group 0 load the user's partners for the
                        // autocomplete, and the selection handler below resolves the picked text
                        // against this same list.
                        List<Parceiro> parcList = _parceiroRepository.findParceirosDoUsuario(idUsuario: null, nomePesquisa: "", trazerNomeSocial: true, somenteParceiroRelacao: false, agrupamentoId: 0);
                        ovTXT_Produtor.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, parcList);
                        ovTXT_Produtor.ItemClick += (sender, args) =>
                        {
                            // The partner is found again by trimmed text; two partners with the
                            // same descricao resolve to the first, and no match records
                            // nothing.
                            var extras = parcList.Where(s => s.descricao != null && s.descricao.Trim() == ovTXT_Produtor.Text.Trim()).FirstOrDefault();
                            if (extras == null) return;
                            SetRetorno(new ItemRetorno { Chave = filter, Id = extras.idParceiro, Descricao = extras.descricao });
                        };

                        _convertView.FindViewById<TableRow>(Resource.Id.ovLIN_filterParceiro).Visibility = ViewStates.Visible;
                        break;

                    case "data":

                        var ovTXT_Data = _convertView.FindViewById<EditText>(Resource.Id.ovTXT_Data);

                        // Without a stored "data" entry, the field and the picker start at the
                        // context's current date and time.
                        DateTime data = CRM.DAO.Contexto.Instance.DataHoraAtual;

                        if (retorno.Count > 0)
                        {
                            var itemData = retorno.Where(s => s.Chave == "data").FirstOrDefault();
                            if (itemData != null)
                            {
                                // The stored value is parsed back with the app's date format,
                                // which it was written with.
                                data = DateTime.Parse(itemData.Descricao, MobileContext.Instance.getDateTimeFormat());
                            }
                        }

                        ovTXT_Data.Text = data.ToString(MobileContext.Instance.getDateTimeFormat());

                        ovTXT_Data.Click += (sender, args) =>
                        {
                            // DatePickerDialog takes a zero-based month, hence Month - 1: 15 March
                            // opens with month 2. The start date is the data value from when the
                            // dialog was set up.
                            new DatePickerDialog(_context, (picker, arg) =>
                            {
                                ovTXT_Data.Text = arg.Date.ToString(MobileContext.Instance.getDateTimeFormat());
                                SetRetorno(new ItemRetorno { Chave = filter, Descricao = arg.Date.ToString(MobileContext.Instance.getDateTimeFormat()) });
                            }, data.Year, data.Month - 1, data.Day).Show();
                        };

                        _convertView.FindViewById<TableRow>(Resource.Id.ovLIN_filterData).Visibility = ViewStates.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// Every entry with the same Chave is overwritten, and the item is appended only when none
        /// matched. Example: [produtor:A] plus produtor:B gives [produtor:B]; then data:X gives
        /// [produtor:B, data:X]. An empty list takes the else branch and just appends.
        /// </summary>
        private void SetRetorno(ItemRetorno item)
        {
            if (retorno.Count > 0)
            {
                Boolean jaExiste = false;
                for (int i = 0; i < retorno.Count; i++)
                {
                    if (retorno[i].Chave == item.Chave)
                    {
                        retorno[i] = item;
                        jaExiste = true;
                    }
                }

                if (!jaExiste)
                {
                    retorno.Add(item);
                }
            }
            else
            {
                retorno.Add(item);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that edits it also changes what
        /// the dialog prefills next time.
        /// </summary>
        public List<ItemRetorno> GetFilterValues()
        {
            return retorno;
        }
    }
}
