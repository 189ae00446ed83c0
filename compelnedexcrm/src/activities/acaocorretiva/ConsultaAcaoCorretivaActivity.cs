/*
 * Android screen that lists corrective actions, filtered by a status picked from a popup and a
 * registration date picked in a date dialog. Every filter change calls PreencheListAcaoCorretiva,
 * which runs SelecionaRegistros to query the repository with the status in concluida, the parsed
 * date text and an offset, then binds an adapter. Lists over 40 rows are wrapped in an
 * InfinitoAdapter that calls SelecionaRegistros again for more rows. Tapping a row opens
 * AcaoCorretivaActivity with that row's id, and the add menu opens it for a result. On return, the
 * list is refilled only when DCStatics.salvouRegistro is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.acaocorretiva;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.domain.acaocorretiva;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.acaocorretiva;
using com.pelnedex.crm.contracts.acaocorretiva;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.acaocorretiva
{
    [Activity(Label = "ConsultaAcaoCorretivaActivity")]
    public class ConsultaAcaoCorretivaActivity : CRMActivity
    {
        AcaoCorretiva acaoCorretiva;
        /// <summary>
        /// Status filter: null means no filter, otherwise 0 for pending, 1 for done and 2 for done
        /// late, as set by the status popup.
        /// </summary>
        Decimal? concluida = null;
        IAcaoCorretivaRepository acaoCorretivaRep = AcaoCorretivaRepository.Instance;
        List<AcaoCorretiva> listAcaoCorretiva = new List<AcaoCorretiva>();
        /// <summary>
        /// Last argument array used by SelecionaRegistros: index 0 is the status, index 1 is the
        /// int offset given to the repository. It is also handed to InfinitoAdapter.
        /// </summary>
        Object[] parametros;
        /// <summary>
        /// Position of the last tapped row, used after a refill to scroll back near it.
        /// </summary>
        int ultimaPosicao;

        /// <summary>
        /// Each access calls FindViewById, so these properties only find views after SetContentView
        /// in OnCreate.
        /// </summary>
        TextView ovTXT_Status { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_Status); } }
        TextView ovTXT_DataCadastro { get { return this.FindViewById<TextView>(Resource.Id.ovTXT_DataCadastro); } }
        ListView ovLV_AcaoCorretiva { get { return this.FindViewById<ListView>(Resource.Id.ovLV_AcaoCorretiva); } }

        LinearLayout ovLL_empty { get { return this.FindViewById<LinearLayout>(Resource.Id.ovLL_empty); } }

        public ConsultaAcaoCorretivaActivity()
            : base(Resource.String.ovTitleConsultaAcaoCorretiva, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the base class reports the activity is closing, no layout or handlers are set
            // up.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.ovTela_ListaSimples9);
            #region Eventos
            // Handlers are attached before the first fill so that filters work as soon as the list
            // shows.
            ovLV_AcaoCorretiva.ItemClick += ovLV_AcaoCorretiva_ItemClick;
            ovTXT_Status.Click += ovTXT_Status_Click;
            ovTXT_DataCadastro.Click += ovTXT_DataCadastro_Click;
            #endregion
            //preenche o list principal
            PreencheListAcaoCorretiva();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.ovmenuadicionar, menu);
            menu.FindItem(Resource.Id.ovmenu_Adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovmenu_Adicionar)
            {
                Intent ovTelaAcaoCorretiva = new Intent(this, typeof(AcaoCorretivaActivity));
                // Request code 0 is not checked in OnActivityResult; the refill there depends on
                // DCStatics.salvouRegistro instead.
                StartActivityForResult(ovTelaAcaoCorretiva, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ovTXT_DataCadastro_Click(object sender, EventArgs e)
        {
            // The sender is cast to EditText. If its text does not parse as a date, the dialog
            // starts at the context's current date and time.
            DateTime data = ((EditText)sender).Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
            var dataPicker = new DatePickerDialog(this, (picker, arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(GetString(Resource.String.ok), ((s1, s2) =>
            {
                // OK reads the date straight from the picker rather than from the local variable
                // set in the callback.
                ovTXT_DataCadastro.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                PreencheListAcaoCorretiva();
            }));
            dataPicker.SetButton2(GetString(Resource.String.clear), ((s1, s2) =>
            {
                // Clear empties the field and refills, so the next query parses empty date text.
                ovTXT_DataCadastro.Text = null;
                PreencheListAcaoCorretiva();
            }));
            dataPicker.Show();
        }

        private void ovTXT_Status_Click(object sender, EventArgs e)
        {

            // The status options come from a string-array resource and are copied into a plain
            // string list for the popup.
            var lista = ArrayAdapter.CreateFromResource(this, Resource.Array.ovLV_AcaoCorretiva_Status, Android.Resource.Layout.SimpleSpinnerItem);
            // converte a ArrayAdapter para uma List
            List<String> itens = new List<String>();
            for (int i = 0; i < lista.Count; i++)
                itens.Add((String)lista.GetItem(i));

            abreSeletorPopup(Resource.String.ovTextLabelStatus, itens, (View)sender, (s1, e1) =>
            {
                const Int32 pendente = 0;
                Int32 realizada = 1;
                Int32 realizadaEmAtraso = 2;
                String status = e1.Parent.GetItemAtPosition(e1.Position).ToString();
                ovTXT_Status.Text = status;
                // Maps the popup position to concluida: 0 clears the filter, 1 gives 0, 2 gives 1,
                // 3 gives 2. Any other position leaves concluida unchanged but still refills.
                switch (e1.Position)
                {
                    case 0:  // nenhum
                        this.concluida = null;
                        break;
                    case 1:  // pendente
                        this.concluida = pendente;
                        break;
                    case 2:  // realizada
                        this.concluida = realizada;
                        break;
                    case 3:  // realizada em Atraso
                        this.concluida = realizadaEmAtraso;
                        break;
                }
                PreencheListAcaoCorretiva();
            }, () => DBNull.Value);
        }

        private void ovLV_AcaoCorretiva_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Saved before opening the detail so the next refill can restore the scroll position.
            ultimaPosicao = e.Position;
            //busca o item referente a essa linha clicada
            var item = e.Parent.GetItemAtPosition(e.Position);
            this.acaoCorretiva = ObjectTypeHelper.Cast<AcaoCorretiva>(item);

            //abre a ação corretiva
            Intent ovTelaAcaoCorretiva = new Intent(this, typeof(AcaoCorretivaActivity));
            // The id travels as a string extra under the key "idAcaoCorretiva".
            ovTelaAcaoCorretiva.PutExtra("idAcaoCorretiva", acaoCorretiva.idAcaoCorretiva.ToString());
            DroidUtils.AbreActivity(ovTelaAcaoCorretiva);
        }

        void PreencheListAcaoCorretiva()
        {
            // Calling with no arguments resets parametros to {concluida, 0}, so every refill
            // starts again at offset 0.
            SelecionaRegistros();
            var adapter = new AcaoCorretivaAdapter(this, listAcaoCorretiva);

            // Example: 45 rows get the infinite adapter with 50 per load, while 30 rows get the
            // plain adapter.
            if (listAcaoCorretiva.Count() > 40)
            {
                InfinitoAdapter<AcaoCorretiva> infinite_adapter = new InfinitoAdapter<AcaoCorretiva>(adapter, 50, SelecionaRegistros, parametros, null);
                ovLV_AcaoCorretiva.Adapter = infinite_adapter;
            }
            else
            {
                ovLV_AcaoCorretiva.Adapter = adapter;
            }

            // The empty placeholder is shown only when the bound adapter reports no rows.
            if (ovLV_AcaoCorretiva.Adapter.Count > 0)
            {
                ovLL_empty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLL_empty.Visibility = ViewStates.Visible;
            }

            // Only positions beyond 10 are restored. The selection is posted 500 ms later so it
            // runs after the new adapter is in place.
            if (ultimaPosicao > 10)
            {
                ovLV_AcaoCorretiva.PostDelayed(() => ovLV_AcaoCorretiva.SetSelection(ultimaPosicao), 500);
            }
        }
        private List<AcaoCorretiva> SelecionaRegistros(params object[] param)
        {
            // A null or empty argument list, as in the first fill, creates {concluida, 0}.
            // Otherwise the caller's array is used as given, and index 1 must hold an int or the
            // cast below throws.
            if (param == null || param.Length == 0)
                parametros = new Object[] { concluida, 0 };
            else
                parametros = param;
            // A set status overwrites index 0, so the current filter wins over the passed array.
            // When concluida is null, the query gets a null status whatever index 0 holds.
            if (concluida != null)
            {
                parametros[0] = concluida;
                listAcaoCorretiva = acaoCorretivaRep.findAcoesCorretiva((decimal?)parametros[0], ovTXT_DataCadastro.Text.ParseDateTime(), (int)parametros[1], 50);
            }
            else
                listAcaoCorretiva = acaoCorretivaRep.findAcoesCorretiva(null, ovTXT_DataCadastro.Text.ParseDateTime(), (int)parametros[1], 50);

            // The field is replaced too, so it holds only the most recent result.
            return listAcaoCorretiva;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The flag is cleared after refilling so a later return without a save does not query
            // again.
            if (DCStatics.salvouRegistro)
            {
                PreencheListAcaoCorretiva();
                DCStatics.salvouRegistro = false;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
