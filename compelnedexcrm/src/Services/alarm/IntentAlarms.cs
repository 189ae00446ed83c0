using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.services.alarm
{
    /// <summary>
    /// The reminders of the day's appointments: one alarm per appointment of the user still to
    /// start today (not cancelled, not done), going off at its start time.
    /// </summary>
    public static class IntentAlarms
    {
        private const string PREFERENCIAS = "alarmes_agenda";
        private const string CHAVE_IDS = "ids";

        public static void CriaAlarmesAgenda(Context context)
        {
            // A new base's sync ends before its user logs in: no user yet, no appointments of it.
            var usuario = CRM.DAO.Contexto.Instance.ContextoSessao?.Usuario;
            if (usuario == null)
                return;
            var agora = CRM.DAO.Contexto.Instance.DataHoraAtual;
            List<Agenda> agendas;
            using (var oSQL = ContextoUtil.Instance.SQLQueryNewInstance())
            {
                oSQL.SQL = @"SELECT A.IDAGENDA, A.DATAHORAINICIO, A.DESCRICAO
                               FROM AGENDA A
                              WHERE A.IDUSUARIO = @IDUSUARIO
                                AND A.DATAHORAINICIO BETWEEN @AGORA AND @FIMDODIA
                                AND COALESCE(A.CANCELADA, 0) = 0
                                AND COALESCE(A.REALIZADA, 0) = 0";
                oSQL.ParamByName["IDUSUARIO"] = usuario.IDUsuario;
                oSQL.ParamByName["AGORA"] = agora;
                oSQL.ParamByName["FIMDODIA"] = agora.Date.AddDays(1).AddTicks(-1);
                agendas = oSQL.Open<Agenda>();
            }

            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            var ids = new List<string>();
            foreach (var agenda in agendas)
            {
                var quando = new DateTimeOffset(agenda.DataHoraInicio.Value).ToUnixTimeMilliseconds();
                alarmManager.Set(AlarmType.RtcWakeup, quando, Alarme(context, agenda.idagenda, agenda.Descricao));
                ids.Add(agenda.idagenda.ToString());
            }
            context.GetSharedPreferences(PREFERENCIAS, FileCreationMode.Private).Edit().PutStringSet(CHAVE_IDS, ids).Commit();
        }

        /// <summary>Cancels the alarms CriaAlarmesAgenda set.</summary>
        public static void ExcluirAlarmesAgenda(Context context)
        {
            var preferencias = context.GetSharedPreferences(PREFERENCIAS, FileCreationMode.Private);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            foreach (var id in preferencias.GetStringSet(CHAVE_IDS, new List<string>()))
                alarmManager.Cancel(Alarme(context, long.Parse(id), null));
            preferencias.Edit().Remove(CHAVE_IDS).Commit();
        }

        private static PendingIntent Alarme(Context context, long idAgenda, string descricao)
        {
            var intent = new Intent(context, typeof(AlarmeAgendaReceiver));
            intent.PutExtra(AlarmeAgendaReceiver.EXTRA_DESCRICAO, descricao);
            return PendingIntent.GetBroadcast(context, (int)idAgenda, intent, PendingIntentFlags.UpdateCurrent);
        }
    }

    /// <summary>Shows the appointment's reminder when its alarm goes off.</summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class AlarmeAgendaReceiver : BroadcastReceiver
    {
        public const string EXTRA_DESCRICAO = "descricao";

        public override void OnReceive(Context context, Intent intent)
        {
            DroidUtils.EnviarNotificacao(utils.enuns.DCNotificacao.Generico, context.GetString(Resource.String.lembrete_agenda), intent.GetStringExtra(EXTRA_DESCRICAO), context);
        }
    }
}
