using System;
using System.Globalization;
using Android.Locations;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// What the order's closing tab asks of its screen for the freight: the device's position,
    /// the database and log access, and the negotiation type's freight parameters (complementary
    /// parameters of the branch, one value per negotiation type).
    /// </summary>
    public partial class PVPedidoPrincipalActivity
    {
        public const string PARAM_PESO_PADRAO_CARGA_PALETIZADA = "PVPEDIDO_PESO_PADRAO_CARGA_PALETIZADA";
        public const string PARAM_HIPOTECA = "PVPEDIDO_HIPOTECA";
        public const string PARAM_VALOR_BASE_TONELADA = "PVPEDIDO_VALOR_BASE_TONELADA";
        public const string PARAM_VALOR_DESCARGA_TONELADA = "PVPEDIDO_VALOR_DESCARGA_TONELADA";
        public const string PARAM_VALOR_ADICIONAL_ENTREGA_TONELADA = "PVPEDIDO_VALOR_ADICIONAL_ENTREGA_TONELADA";
        public const string PARAM_PORCENTAGEM_VALOR_TONELADA = "PVPEDIDO_PORCENTAGEM_VALOR_TONELADA";
        public const string PARAM_DESCONTO_VALOR_TONELADA = "PVPEDIDO_DESCONTO_VALOR_TONELADA";

        private CrmSyncClient crmSyncClient;
        private DBSqliteProvider dbSqliteProvider;

        /// <summary>The order being edited.</summary>
        public PVPedido PVPedido => PVPedidoController.pvPedido;

        public CrmSyncClient CrmSyncClient => crmSyncClient ??= new CrmSyncClient();

        public DBSqliteProvider DbSqliteProvider => dbSqliteProvider ??= new DBSqliteProvider(this);

        /// <summary>The device's last known position (GPS, else network); null when none is known.</summary>
        public PontoLocalizacao AvaliablePoint
        {
            get
            {
                var locationManager = GetSystemService(LocationService) as LocationManager;
                var location = locationManager?.GetLastKnownLocation(LocationManager.GpsProvider) ??
                               locationManager?.GetLastKnownLocation(LocationManager.NetworkProvider);
                return location == null ? null : new PontoLocalizacao { Latitude = location.Latitude, Longitude = location.Longitude };
            }
        }

        /// <summary>The device's position as the origin of a distance; null when none is known.</summary>
        public DCPontoLocalizacao PontoAtualEntidade
        {
            get
            {
                var ponto = AvaliablePoint;
                return ponto == null ? null : new DCPontoLocalizacao { Latitude = ponto.Latitude, Longitude = ponto.Longitude };
            }
        }

        /// <summary>The order was saved from the closing tab: finalizing is allowed and the user is told.</summary>
        public void Salvo()
        {
            PVPedidoController.LiberaFinalizar = true;
            InvalidateOptionsMenu();
            Toast.MakeText(this, Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(PVPedido?.Codigo), ToastLength.Short).Show();
        }

        /// <summary>Tells the user how an operation ended.</summary>
        public void TratarErroOuSucesso(bool sucesso, string mensagem)
        {
            if (!sucesso)
                DCConsoleLog.Log(mensagem);
            Toast.MakeText(this, mensagem, ToastLength.Long).Show();
        }

        private string ParametroTipoNegociacao(string nome, long idPVConfiguradorTipoNegociacao)
        {
            var valor = DCParametro.getParametroComplementarValue(nome, PVPedido?.IDFilial ?? MobileContext.Instance.getIdFilial(), idPVConfiguradorTipoNegociacao);
            return string.IsNullOrWhiteSpace(valor) ? null : valor.Trim();
        }

        private decimal? NumeroTipoNegociacao(string nome, long idPVConfiguradorTipoNegociacao)
        {
            return decimal.TryParse(ParametroTipoNegociacao(nome, idPVConfiguradorTipoNegociacao)?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal numero) ? numero : (decimal?)null;
        }

        /// <summary>The negotiation type's distance (km) above which a load is palletized; 0 when not set.</summary>
        public float GetPesoPadraoCargaPaletizada(long idPVConfiguradorTipoNegociacao)
        {
            return (float)(NumeroTipoNegociacao(PARAM_PESO_PADRAO_CARGA_PALETIZADA, idPVConfiguradorTipoNegociacao) ?? 0m);
        }

        /// <summary>Whether the negotiation type's palletized orders carry a mortgage ("1").</summary>
        public bool GetHipoteca(long idPVConfiguradorTipoNegociacao)
        {
            return "1".Equals(ParametroTipoNegociacao(PARAM_HIPOTECA, idPVConfiguradorTipoNegociacao));
        }

        public decimal? GetValorBaseTonelada(long idPVConfiguradorTipoNegociacao)
        {
            return NumeroTipoNegociacao(PARAM_VALOR_BASE_TONELADA, idPVConfiguradorTipoNegociacao);
        }

        public decimal? GetValorDescargaTonelada(long idPVConfiguradorTipoNegociacao)
        {
            return NumeroTipoNegociacao(PARAM_VALOR_DESCARGA_TONELADA, idPVConfiguradorTipoNegociacao);
        }

        public decimal? GetValorAdicionalEntregaTonelada(long idPVConfiguradorTipoNegociacao)
        {
            return NumeroTipoNegociacao(PARAM_VALOR_ADICIONAL_ENTREGA_TONELADA, idPVConfiguradorTipoNegociacao);
        }

        /// <summary>Whether the additional delivery value is a percentage of the base value; null when not set.</summary>
        public bool? IsPorcentagemVAlorTonelada(long idPVConfiguradorTipoNegociacao)
        {
            var valor = ParametroTipoNegociacao(PARAM_PORCENTAGEM_VALOR_TONELADA, idPVConfiguradorTipoNegociacao);
            return valor == null ? (bool?)null : valor == "1";
        }

        /// <summary>
        /// The value per ton: base plus discharge plus the distance charge, less the negotiation
        /// type's discount percentage. Example: 100 + 10 + 40 with 10 % gives 135.
        /// </summary>
        public decimal GetValorComDesconto(long idPVConfiguradorTipoNegociacao, decimal valorBase, decimal valorDescarga, decimal valorAdicionalEntrega, decimal distanciaCobrar)
        {
            var valor = valorBase + valorDescarga + distanciaCobrar;
            var desconto = NumeroTipoNegociacao(PARAM_DESCONTO_VALOR_TONELADA, idPVConfiguradorTipoNegociacao) ?? 0m;
            return Math.Round(valor - valor * desconto / 100m, 2);
        }

        /// <summary>Freight of a palletized load: the total weight (kg) in tons times the value per ton.</summary>
        public decimal GetFreteCalculadoCargaPaletizada(decimal pesoTotal, decimal valorPorTonelada)
        {
            return Math.Round(pesoTotal / 1000m * valorPorTonelada, 2);
        }
    }
}
