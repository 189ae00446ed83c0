/*
 * Edits a single hour-meter reading of a machine: a new one when no idMaquinaHorimetro extra
 * arrives, otherwise an existing one taken from RegraMaquina.maquina.listMaquinaHorimetro.
 * OnCreate fills the form with the current date and time, PreencheDados overwrites it for an
 * existing reading, and only then are the form elements collected for validation. Saving copies
 * the fields into maquinaHorimetro and passes it to RegraMaquinaHorimetro.SalvarOuAtualizar,
 * closing only on success; deleting asks for confirmation, calls RegraMaquinaHorimetro.Excluir and
 * closes with Result.Ok.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.propriedade;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.maquinahorimetro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.maquinahorimetro;
using TableLayout = Android.Widget.TableLayout;
namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "HorimetroMaquinaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]

    public class HorimetroMaquinaActivity : CRMActivity
    {
        /// <summary>
        /// Kept as a field because abreConfirmacao receives it by ref.
        /// </summary>
        AlertDialog.Builder builder;

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_DataRegistro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataRegistro);
        private CustomFormEditText ovTXT_HoraRegistro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_HoraRegistro);
        private CustomFormEditText ovTXT_ValorHorimetro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorHorimetro);
        private CustomFormEditText ovTXT_DescricaoMaquinaHorimetro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DescricaoMaquinaHorimetro);
        /// <summary>
        /// Working reading; PreencheDados swaps it for the matching list entry when editing, and
        /// SalvarOuAtualizar writes the form into whichever object it then holds.
        /// </summary>
        MaquinaHorimetro maquinaHorimetro = new MaquinaHorimetro();
        public HorimetroMaquinaActivity() : base(Resource.String.activity_maquina_horimetro, "", false, false)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_horimetro_geral);

            // A present id means editing, so novo is false; without it the reading is treated as
            // new.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idMaquinaHorimetro")))
            {
                maquinaHorimetro.idMaquinaHorimetro = Convert.ToInt64(Intent.GetStringExtra("idMaquinaHorimetro"));
                maquinaHorimetro.novo = false;
            }
            else
                maquinaHorimetro.novo = true;

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idMaquina")))
            {
                // Ties the reading to its machine; when editing, this object is later replaced in
                // PreencheDados, so the list entry's own machine id is what remains.
                maquinaHorimetro.idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));

            }


            // Defaults for a new reading; "HH:mm" gives 24-hour time, e.g. 14:30.
            ovTXT_DataRegistro.Text = Contexto.Instance.DataHoraAtual.ToString("dd/MM/yyyy");
            ovTXT_HoraRegistro.Text = Contexto.Instance.DataHoraAtual.ToString("HH:mm");


            // Runs before the form elements are gathered; it contains no await, so it completes
            // synchronously and the fields are already filled.
            PreencheDados();

            FormElements = el.ItensMenu(ovTL_Parent);

            fv.PrepareValidation(FormElements, false, true, null);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.modal_salvar_excluir, menu);

            // Save is hidden while the partner in RegraParceiro.parceiro is locked for editing;
            // delete appears only for a reading with a non-zero id.
            menu.FindItem(Resource.Id.btnMenuSalvarItemMenu).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.btnMenuExcluirItemMenu).SetVisible(maquinaHorimetro != null && maquinaHorimetro.idMaquinaHorimetro != 0);

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {


            switch (item.ItemId)
            {

                case Resource.Id.btnMenuExcluirItemMenu:
                    // On confirm the reading is deleted by id, the returned message is shown and
                    // the screen closes with Result.Ok; the cancel handler does nothing.
                    this.abreConfirmacao(ref builder, Resource.String.excluir_registro_cadastrado, Resource.String.excluir_registro_cadastrado_txt, (s1, e1) =>
                    {
                        Tuple<bool, string> retorno = RegraMaquinaHorimetro.Excluir(maquinaHorimetro.idMaquinaHorimetro);
                        DCUtils.MostraMensagem(string.Empty, retorno.Item2);
                        SetResult(Result.Ok);
                        this.Finish();

                    }, (s1, e1) =>
                    {

                    });

                    break;

                case Resource.Id.btnMenuSalvarItemMenu:
                    // Closes only when the save reports success; otherwise the form stays open
                    // with the returned message shown.
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        this.Finish();
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            // A rejected form returns false without touching maquinaHorimetro.
            if (!fv.Validate(FormElements))
            {
                return false;
            }
            else
            {

                maquinaHorimetro.horimetro = ovTXT_ValorHorimetro.Text;
                maquinaHorimetro.descricao = ovTXT_DescricaoMaquinaHorimetro.Text;
                // Date and time text are joined with a space, e.g. the date text plus " 14:30",
                // and parsed by Convert.ToDateTime under the current culture, so the dd/MM/yyyy
                // text is read as intended only where that culture puts the day first.
                maquinaHorimetro.dataHoraCadastro = Convert.ToDateTime(ovTXT_DataRegistro.Text + " " + ovTXT_HoraRegistro.Text);
                maquinaHorimetro.idUsuario = Contexto.Instance.IDUsuario;

                Tuple<bool, string> retorno = RegraMaquinaHorimetro.SalvarOuAtualizar(maquinaHorimetro);
                DCUtils.MostraMensagem(string.Empty, retorno.Item2);
                // Item1 is the success flag the menu handler uses to decide whether to close.
                return retorno.Item1;
            }
        }

        /// <summary>
        /// New readings keep the OnCreate defaults. For an existing one the object is swapped for
        /// the list entry with the same id and its values are shown; if no entry matches,
        /// FirstOrDefault yields null, the first field read throws, and the catch reports the
        /// exception and shows its message.
        /// </summary>
        private async void PreencheDados()
        {
            if (maquinaHorimetro.novo)
                return;

            try
            {

                maquinaHorimetro = RegraMaquina.maquina.listMaquinaHorimetro.Where(s => s.idMaquinaHorimetro == maquinaHorimetro.idMaquinaHorimetro).FirstOrDefault();

                ovTXT_DataRegistro.Text = maquinaHorimetro.dataHoraCadastro.ToString("dd/MM/yyyy");
                ovTXT_HoraRegistro.Text = maquinaHorimetro.dataHoraCadastro.ToString("HH:mm");
                ovTXT_ValorHorimetro.Text = maquinaHorimetro.horimetro;
                ovTXT_DescricaoMaquinaHorimetro.Text = maquinaHorimetro.descricao;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }
    }


}
