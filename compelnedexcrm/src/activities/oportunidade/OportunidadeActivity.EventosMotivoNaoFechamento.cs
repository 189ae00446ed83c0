/*
 * Event handlers for the opportunity screen's non-closing reason and its dynamic data inputs.
 * Picking a reason from the list records its id and description on the current opportunity, then
 * reloads that reason's data. Each data input has its own handler: a yes/no selector, a
 * stock-unavailability selector, and a check on a typed year. Selectors store a SeletorClass in
 * the input's Valor and show its description in the input's text field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using OportunidadeMotivoNaoFechamento = CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade.OportunidadeMotivoNaoFechamento;


namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {

        /// <summary>
        /// Runs GetOportunidadeMotivoNaoFechamento for the opportunity through
        /// DroidUtils.ExecuteTask before the chosen reason is written onto it. It then calls
        /// GetMotivoNaoFechamento with the reason id and false.
        /// </summary>
        private async void ovTXT_MotivoNaoFechamento_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            MotivoNaoFechamento e1 = ObjectTypeHelper.Cast<MotivoNaoFechamento>(e.Parent.GetItemAtPosition(e.Position));

            ovTXT_MotivoNaoFechamento.Text = e1.Descricao;
            await DroidUtils.ExecuteTask(async () => { GetOportunidadeMotivoNaoFechamento(oportunidade); });
            // Creates an empty reason record when the opportunity has none, so the assignments
            // below have an object to write to.
            oportunidade.MotivoNaoFechamento = oportunidade.MotivoNaoFechamento ?? new OportunidadeMotivoNaoFechamento();
            oportunidade.MotivoNaoFechamento.IDOportunidadeMotivo = Convert.ToInt32(e1.IDOportunidade_Motivo);
            oportunidade.MotivoNaoFechamento.IDOportunidadeMotivoDescricao = e1.Descricao;
            await this.GetMotivoNaoFechamento(e1.IDOportunidade_Motivo, false);
        }

        /// <summary>
        /// Holds every TipoDeMaquina value, rebuilt each time the stock-unavailability selector
        /// opens.
        /// </summary>
        private List<TipoDeMaquina> listTipoDeMaquina;

        private void onSelectSimNao(OportunidadeMotivoDadoNaoFechamento item, object sender, EventArgs e, DynamicInputs input)
        {
            // Id 0 means no and Id 1 means yes, and the chosen SeletorClass is kept whole as the
            // input's value.
            List<SeletorClass> seletorClass = new List<SeletorClass>()
                {
                    new SeletorClass() {Id = 0, Descricao = Drarator.Commom.TZ.TXT_NAO()},
                    new SeletorClass() {Id = 1, Descricao = Drarator.Commom.TZ.TXT_SIM()}
                };
            abreSeletorPopup(item.DadoDeNaoFechamento.GetEnumDescription(), seletorClass, (View)sender,
                (s1, e1) =>
                {
                    SeletorClass obj = ObjectTypeHelper.Cast<SeletorClass>(e1.Parent.GetItemAtPosition(e1.Position));
                    input.Valor = obj;
                    input.FormEditText.Text = obj.Descricao;
                },
                () => DBNull.Value,
                null,
                null,
                null,
                true,
                false);
        }

        private void onSelectIndisponibilidadeDeEstoque(OportunidadeMotivoDadoNaoFechamento item, object sender, EventArgs e, DynamicInputs input)
        {
            listTipoDeMaquina = Enum.GetValues(typeof(TipoDeMaquina)).Cast<TipoDeMaquina>().ToList();
            // The enum's default value is left out, so it can never be chosen.
            List<IndisponibilidadeDeEstoqueEnum> listEnum = Enum.GetValues(typeof(IndisponibilidadeDeEstoqueEnum)).Cast<IndisponibilidadeDeEstoqueEnum>().Where(x => x != default(IndisponibilidadeDeEstoqueEnum)).ToList();
            // The popup lists descriptions in the same order as listEnum, so a click's position
            // indexes listEnum directly. Position 0 selects the first non-default member.
            abreSeletorPopup(item.DadoDeNaoFechamento.GetEnumDescription(), listEnum.Select(x => x.GetEnumDescription()).ToList(), (View)sender,
                (s1, e1) =>
                {
                    IndisponibilidadeDeEstoqueEnum selecionado = listEnum[e1.Position];
                    input.Valor = new SeletorClass() { Id = (int)selecionado, Descricao = selecionado.GetEnumDescription() };
                    input.FormEditText.Text = selecionado.GetEnumDescription();
                },
                () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    // This callback clears both the stored value and the visible text.
                    input.Valor = null;
                    input.FormEditText.Text = null;
                },
                null,
                true,
                false);
        }

        private void onValidaAnoVinculo(OportunidadeMotivoDadoNaoFechamento item, object sender, EventArgs e, DynamicInputs input)
        {
            // Validation is skipped on the input's first pass.
            if (!input.PrimeiraVez)
            {
                string text = ((Android.Widget.TextView)((CustomFormEditText)sender)).Text;
                if (!String.IsNullOrEmpty(text))
                {
                    int ano = Convert.ToInt32(text);

                    // A year after the current year from Contexto is rejected. If the current year
                    // is Y, typing Y+1 brings a message and the field is reset to Y, while Y or
                    // any earlier year is kept.
                    if (ano > Contexto.Instance.DataHoraAtual.Year)
                    {
                        input.FormEditText.RequestFocus();
                        // The message names the field by its Nomenclatura, falling back to the
                        // enum description when that is null.
                        DCUtils.MostraMensagem(string.Format(GetString(Resource.String.nao_pode_ser_maior_year), item.Nomenclatura ?? item.DadoDeNaoFechamento.GetEnumDescription()), DCMessagePosition.BOTTOM);
                        ((CustomFormEditText)sender).Text = Contexto.Instance.DataHoraAtual.Year.ToString();
                    }
                }
            }
        }
    }
}
