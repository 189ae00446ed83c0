using System;
using System.Linq;

using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment
    {
        /// <summary>
        /// Picks the partner's delivery site when it has exactly one, as the billing site's
        /// counterpart does (AvaliaBuscaLocal does the lookup).
        /// </summary>
        private void ovTXT_LocalEntrega_SelecionaPrimeiro() => AvaliaBuscaLocal();

        /// <summary>Copies the screen's values into the order before the business save.</summary>
        private System.Threading.Tasks.Task SalvaTela()
        {
            AssociaValoresCampos();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Picks the delivery branch among the branches linked to the user, as the distribution
        /// centre field does; the choice goes to the order when the header is saved.
        /// </summary>
        private async void OvTXT_FilialEntrega_Click(object sender, EventArgs e)
        {
            var listaFilialEntrega = await DroidUtils.EditText<Filial>(() => FilialBO.GetFiliaisVinculadasAoUsuario(Contexto.Instance.IDUsuario, true), sender, true);

            activity.abreSeletorPopup<DBNull>(string.Format(GetString(Resource.String.filialEntrega), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial))), listaFilialEntrega, (View)sender, (s1, e1) =>
            {
                this.filialEntrega = e1.Parent.GetItemAtPosition(e1.Position).Cast<Filial>();
                ((EditText)sender).Text = this.filialEntrega.Descricao;
            },
            () =>
            {
                return System.DBNull.Value;
            });
        }
    }
}
