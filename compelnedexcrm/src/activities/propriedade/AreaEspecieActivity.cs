/*
 * Edits one species-area entry of a plot, which is a forest species type, an area and a
 * cutting-age band, and saves or deletes it. OnCreate wires the two picker fields and runs
 * Inicializa. Inicializa loads the entry by the ID in the Intent, or builds a blank one, stamps
 * the plot ID on it and fills the screen. The pickers write the chosen ID and description straight
 * into Entity, but the area is read from its field only when saving. Salvar validates the form and
 * rejects the save when the plot's summed species areas would exceed the plot's own area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.especieflorestal;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.propriedade;


namespace com.pelnedex.crm.activities.propriedade
{
    [Activity(Label = "AreaEspecieActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AreaEspecieActivity : CRMActivity
    {
        public AreaEspecieActivity() : base(Resource.String.areaEspecie, string.Empty, false, false) { }


        /// <summary>
        /// Each view property calls FindViewById on every read, so they only return views once
        /// SetContentView has run in OnCreate.
        /// </summary>
        TableLayout ovParent
        {
            get { return this.FindViewById<TableLayout>(Resource.Id.ContainerLinearLayout); }
        }



        CustomFormEditText ovTXT_EspecieFlorestal
        {
            get { return this.FindViewById<CustomFormEditText>(Resource.Id.TXTEspecieFlorestal); }
        }

        CustomFormEditText ovTXT_Area
        {
            get { return this.FindViewById<CustomFormEditText>(Resource.Id.TXTArea); }
        }

        CustomFormEditText ovTXT_IdadeParaCorte
        {
            get { return this.FindViewById<CustomFormEditText>(Resource.Id.TXTIdadeParaCorte); }
        }

        /// <summary>
        /// Stays null when the Intent carries no ID, which marks a new entry; OnCreateOptionsMenu
        /// uses it to decide whether Delete is offered.
        /// </summary>
        long? IDTipoDeEspecieFlorestalFaixaEtariaEspecie = null;
        TipoDeEspecieFlorestalFaixaEtariaEspecie Entity;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity is true, setup stops before the layout is set;
            // OnCreateOptionsMenu makes the same check.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.Layout_AreaEspecieActivity);

            ovTXT_EspecieFlorestal.Click += OvTXT_EspecieFlorestal_Click;

            ovTXT_IdadeParaCorte.Click += OvTXT_IdadeParaCorte_Click;

            // Must follow SetContentView, because PreencherTela writes into the view properties.
            Inicializa();

            FormElements = el.ItensMenu(ovParent);
            foreach (ItemForm item in FormElements)
            {
                // Replaces the MEDIDA_AREA placeholder in every form label with the configured
                // area unit.
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            }

            // Prepares the same FormElements that Salvar later passes to fv.Validate.
            fv.PrepareValidation(FormElements);
        }


        AlertDialog.Builder builder;

        private void Inicializa()
        {
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTipoDeEspecieFlorestalFaixaEtariaEspecie")))
            {
                // The text is parsed as a 32-bit int and stored in the nullable long.
                IDTipoDeEspecieFlorestalFaixaEtariaEspecie = Convert.ToInt32(Intent.GetStringExtra("IDTipoDeEspecieFlorestalFaixaEtariaEspecie"));
                Entity = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.GetPorID(IDTipoDeEspecieFlorestalFaixaEtariaEspecie.Value);
            }

            // Also covers an ID whose lookup returned null, so Entity is never null after this
            // block.
            if (Entity == null)
            {
                // ID 0 marks the entry as new; Salvar's area sum then excludes no stored entry
                // unless one also has ID 0.
                Entity = new TipoDeEspecieFlorestalFaixaEtariaEspecie() { IDTipoDeEspecieFlorestalFaixaEtariaEspecie = 0 };
            }
            // Convert.ToInt32 of a null string gives 0, so a missing plot ID becomes 0.
            Entity.IDTalhaoFisico = Convert.ToInt32(Intent.GetStringExtra("IDTalhaoFisico"));

            PreencherTela();
        }

        private void PreencherTela()
        {
            ovTXT_EspecieFlorestal.Text = Entity.TipoDeEspecieFlorestal;

            ovTXT_Area.Text = string.Empty;
            // A null area leaves the field blank instead of showing zero.
            if (Entity.Area.HasValue)
            {
                ovTXT_Area.Text = Entity.Area.Value.ToMetros();
            }

            ovTXT_IdadeParaCorte.Text = Entity.FaixaEtariaEspecie;
        }

        public override bool OnCreateOptionsMenu(global::Android.Views.IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.Menu_Consulta, menu);

            menu.FindItem(Resource.Id.Menu_Consulta_Save).SetVisible(true);
            // Delete is shown only for an existing entry with a nonzero ID.
            menu.FindItem(Resource.Id.Menu_Consulta_Delete).SetVisible(IDTipoDeEspecieFlorestalFaixaEtariaEspecie.HasValue && IDTipoDeEspecieFlorestalFaixaEtariaEspecie.Value != 0);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.Menu_Consulta_Save:
                    // On a validation or area failure the activity stays open with the entered
                    // data.
                    if (Salvar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
                case Resource.Id.Menu_Consulta_Delete:
                    if (IDTipoDeEspecieFlorestalFaixaEtariaEspecie.HasValue)
                    {
                        // Removal runs only from the confirmation's positive callback; the
                        // negative callback does nothing.
                        this.abreConfirmacao(ref builder, Resource.String.atencao, Resource.String.atencao_desfazer_acao, (s1, e1) =>
                        {
                            if (TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.Remover(IDTipoDeEspecieFlorestalFaixaEtariaEspecie.Value))
                            {
                                SetResult(Result.Ok);
                                Finish();
                            }
                            else
                            {
                                DCUtils.MostraMensagem(Resource.String.excluir, Resource.String.erro, DCMessagePosition.CENTER);
                            }
                        }, (s1, e1) => { });
                    }
                    break;
            }
            // The base handler runs for every item, after the cases above.
            return base.OnOptionsItemSelected(item);
        }

        private void OvTXT_IdadeParaCorte_Click(object sender, EventArgs e)
        {
            List<FaixaEtariaEspecie> list = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.GetIdadesParaCorte();
            abreSeletorPopup<DBNull>(Resource.String.consultaIdadeCorte, list, sender as View, (s1, e1) =>
            {
                FaixaEtariaEspecie item = e1.Parent.GetItemAtPosition(e1.Position).Cast<FaixaEtariaEspecie>();
                Entity.IDFaixaEtariaEspecie = item.IDFaixaEtariaEspecie;
                Entity.FaixaEtariaEspecie = item.Descricao;
                ovTXT_IdadeParaCorte.Text = item.Descricao;
            }, () => { return DBNull.Value; }, true);
        }


        private void OvTXT_EspecieFlorestal_Click(object sender, EventArgs e)
        {
            List<TipoDeEspecieFlorestal> list = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.GetTiposDeEspecieFlorestal();
            abreSeletorPopup<DBNull>(Resource.String.idEspecie, list, sender as View, (s1, e1) =>
            {
                TipoDeEspecieFlorestal item = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoDeEspecieFlorestal>();
                Entity.IDTipoDeEspecieFlorestal = item.IDTipoDeEspecieFlorestal;
                Entity.TipoDeEspecieFlorestal = item.Descricao;
                ovTXT_EspecieFlorestal.Text = item.Descricao;
            }, () => { return DBNull.Value; }, true);
        }


        private bool Salvar()
        {
            if (!fv.Validate(FormElements))
            {
                return false;
            }

            // The typed area overwrites whatever area Entity held before.
            Entity.Area = ovTXT_Area.Text.ToDecimal();

            // The entry being edited is excluded by ID and its new area is added once. Example:
            // stored entries of 10 and 15, editing the 15 one to 20, gives 10 + 20 = 30. If
            // Entity.Area is null, the total is null and the comparison below is false.
            decimal? totalAreaEspecies = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance
                    .GetAreasDoTalhao(Convert.ToInt32(Entity.IDTalhaoFisico))
                    .Where(o => o.IDTipoDeEspecieFlorestalFaixaEtariaEspecie != Entity.IDTipoDeEspecieFlorestalFaixaEtariaEspecie)
                    .Sum(o => o.Area) + Entity.Area;

            var talhao = PropriedadeRepository.Instance.findTalhao(Entity.IDTalhaoFisico);
            // A plot that is not found skips the check. With a plot area of 25, the total of 30
            // above triggers the alert and nothing is saved.
            if (talhao != null && totalAreaEspecies > talhao.area)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.alertaAreasEspecies), DCMessagePosition.CENTER);
                return false;
            }

            // The repository result decides whether the caller gets Result.Ok and the activity
            // closes.
            return TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.Salvar(Entity);
        }
    }
}
