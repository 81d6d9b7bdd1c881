/*
 * Turns an exception thrown from an MVC controller into a rendered "Error" view, after first
 * trying to report it through the injected activity service. Both filter entry points build the
 * same error Event and hand it to SetResponse. SetResponse sends the notification and then
 * replaces the action result.
 */
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Threading.Tasks;

namespace Galsavel.Milefen.UI.WebAdmin
{
    public class DALTETECControlExceptionAttribute : ExceptionFilterAttribute
    {

        private IRegActivityService _services;

        public DALTETECControlExceptionAttribute(IRegActivityService service)
        {
            _services = service;
        }

        public override void OnException(ExceptionContext context)
        {
            // The synchronous hook cannot await, so the same work is queued on the thread pool
            // rather than awaited here.
            Task.Run(async () => await SetResponse(context,new Event {
                DateEvent = DateTime.Now,
                Exception=context.Exception,
                Message=$"Error in Controller: {context.Exception.Message}",
                System="DALTETEC",
                Type=TypeEvent.Error
            }));
        }

        public override async Task OnExceptionAsync(ExceptionContext context)
        {
            await SetResponse(context, new Event
            {
                DateEvent = DateTime.Now,
                Exception = context.Exception,
                Message = $"Error in Controller: {context.Exception.Message}",
                System = "DALTETEC",
                Type = TypeEvent.Error
            });
        }

        async Task SetResponse(ExceptionContext context, Event eventReg)
        {
            try
            {
                // The empty catch means that a failure while notifying still lets the error view
                // be set below.
                await _services.SendMessageNotification(eventReg);
            }
            catch { }
            

            #region Manejo de la excepcion
            // Assigning context.Result makes MVC render the Error view instead of the exception.
            // The view receives an ErrorModel whose Error is the event message, e.g. "Error in
            // Controller: Value cannot be null.".
            context.Result = new ViewResult
            {
                ViewName = "Error",
                ViewData = new ViewDataDictionary(
                            new EmptyModelMetadataProvider(),
                            new ModelStateDictionary())
                {
                    Model = new ErrorModel
                    {
                        Title = "DALTETEC Notificación de Error",
                        Error= eventReg.Message
                    }
                }
            };
            #endregion
        }

        
    }
}
