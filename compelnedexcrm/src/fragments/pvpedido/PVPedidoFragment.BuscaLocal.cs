using Android.OS;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using Microcharts.Droid;
using static CRM.Entidades.entidades.PVPedido;
using AView = Android.Views.View;
using Android.Provider;
using Android.Views;
using CRM.Entidades.container;
using System.ComponentModel.Design.Serialization;
using Android.Animation;
using Android.Webkit;
using Android.Runtime;
using JavaList = Java.Util.IList;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.activities.pvpedido;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {
        /// <summary>
        /// Runs as async void, so callers cannot await it and any exception from the lookup is not
        /// caught here. The delivery site is cleared before the lookup, so if the customer has zero
        /// or several sites the field stays empty.
        /// </summary>
        private async void AvaliaBuscaLocal()
        {
            localEntrega = null;
            ovTXT_LocalEntrega.Text = string.Empty;
            PVPedidoController.pvPedido.LocalEntregaLatitude = default;
            PVPedidoController.pvPedido.LocalEntregaLongitude = default;

            // ComCoordenadas is true unless the order configurator explicitly sets
            // LocalEntregaComCoordenada to Nao; a null configurator or a null setting both count
            // as true. Sites of lower-level partners are included.
            ContainerBuscaLocal busca = await BuscaLocalBO.BuscaLocalAsync(new ContainerBuscaLocal
            {
                ListIDParceiro = new List<long> { parceiro.IDParceiro },
                TrazLocalParceiroInferior = true,
                ComCoordenadas = ConfiguradorGeralDePedido?.LocalEntregaComCoordenada != CRM.Entidades.enums.ConfiguradorGeralDePedidoOpcoesEnum.Nao ? true : false
            });

            List<Local> trazLocal = busca.ReturnListLocalEntrega;
            // A site is filled in only when exactly one is found; with more than one the user has
            // to choose.
            if (trazLocal.Count == 1)
            {
                localEntrega = trazLocal.FirstOrDefault();
                ovTXT_LocalEntrega.Text = localEntrega.Descricao;
                // Salva campos em pvpedido
                PVPedidoController.pvPedido.LocalEntregaLatitude = localEntrega.Latitude;
                // The coordinates are cleared above, so they stay empty when no single site is
                // found.
                PVPedidoController.pvPedido.LocalEntregaLongitude = localEntrega.Longitude;
            }



        }
    }
}
