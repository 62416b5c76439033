/*
 * Posts an exception's message and stack trace as an error through the tool framework's message
 * service, naming the failed operation; a null exception posts nothing.
 */
using System;
using AlnoTix;
namespace VCPlugin.Operations.Helpers
{
    public static class ExceptionHelper
    {
        public static void HandleException(Exception exception, string operationName)
        {
            var messageService = ToolFramework.Instance.MessageService;
            if (exception != null)
                messageService.PostErrorMessage($"An exception has occurred during a {operationName} operation: {exception.Message}" + $"\n\nStack Trace:\n{exception.StackTrace}");
        }
    }
}
