using System;
using Android.App;
using Android.Content;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.services.receiver
{
	[BroadcastReceiver(Enabled = true, Exported = true, Name = "com.pelnedex.crm.service.receiver.BootReceiver")]
	[IntentFilter(new[] { Android.Content.Intent.ActionBootCompleted })]
	public class BootReceiver : BroadcastReceiver
	{
		#region [ ANDROID METHODS ]
		// Runs three independent steps, each in its own try, so a failure restoring the database
		// context still lets agenda alarms and location capture start.
		public override void OnReceive(Context context, Intent intent)
		{
			if (intent.Action == Intent.ActionBootCompleted)
			{
				try
				{
					var appPath = new CRMActivity().SetupBanco("OnReceive() @ BootReceiver");
					// After a boot the process is new: the DAO context is opened on the database before
					// the culture is read from it (as CRMService.GetContext does).
					CRM.Regras.Application.IniciaContextoComumSmart(utils.ContextoUtil.Instance, appPath, null, null);
					var cultura = utils.ContextoUtil.Instance.GetContextoAtual().GetCultura();
					var context2 = new arquitetura.cm.geral.MobileContext(appPath, cultura);
					context2.setFileSystem(PCLStorage.FileSystem.Current);
					context2.ResetContext();
					// The database path only ends in "database.db" after a first login, so the
					// sync service is started only for users who have logged in at least once.
					if (context2.databasePath.EndsWith("database.db"))
					{
						//só  inicia o CRMService se o usuário já logou no app pelo menos uma vez.
						context.StartService(new Intent(context, typeof(CRMService)));
					}
					CRM.DAO.Contexto.LimparContextoAtual();
					// The shared context is cleared before being rebuilt on the local
					// "database.db", so nothing from the previous context survives the reboot.
					CRM.Regras.Application.IniciaContextoComumSmart(utils.ContextoUtil.Instance, System.IO.Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "database.db"), cultura, null);
					arquitetura.repository.arquitetura.ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;
					CRM_Mobile.Domain.Contexto.AssignNewInstance();
				}
				catch (Exception) { }

				try
				{
					/* Cria a rotina para desparar os alarmes para cada compromisso do dia*/
					services.alarm.IntentAlarms.ExcluirAlarmesAgenda(context);
					services.alarm.IntentAlarms.CriaAlarmesAgenda(context);
				}
				catch (Exception) { }

				try
				{
					IniciaServicoDeColetaDePontoEmTempoReal(context);
				}
				catch (Exception) { }
			}
		}

		#endregion [ ANDROID METHODS ]
		#region [ PRIVATE METHODS ]
		private static void IniciaServicoDeColetaDePontoEmTempoReal(Context context)
		{
			Intent bindIntent = new Intent(context, typeof(Services.AndroidLocationService));
			var paramet = new Services.Messages.ConfigServiceMessage("params")
			{
				Interval = TimeSpan.FromSeconds(10),
				BeginCapture = new TimeSpan(8, 0, 0),
				LunchStartTime = new TimeSpan(12, 0, 0),
				LunchEndTime = new TimeSpan(13, 30, 0),
				EndCapture = new TimeSpan(18, 18, 0),
				IDUsuario = 234,
				APIUrl = context.GetString(Resource.String.url_api_coleta_ponto_boot)
			};

			string serializedObj = Newtonsoft.Json.JsonConvert.SerializeObject(paramet);
			bindIntent.PutExtra("parameters", serializedObj);

			// From API 26 a service started from the background must be started as a foreground
			// service; older versions use the plain StartService.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 26) //26 = API 8.0 = Oreo
			{
				//chamar método "startForegroundService(intent)"
				context.StartForegroundService(bindIntent);
			}
			else
			{
				//chamar método "startService(intent)"
				context.StartService(bindIntent);
			}
		}
		#endregion [ PRIVATE METHODS ]
	}
}
