using System;
using System.Collections.Generic;
using Zenrerio.Hydra.ExceptionHandling;

namespace DeviceCommunicator
{
    /*
     * The contract or better sad the structure which ecach command implementor has to
     * resect in order to be able to implement the command.
     * Every  command implememntor, has to resect this intefacec in order to be able
     * to execute and cancel a command
     */
    public interface ICommandImplementor
    {
        //Executes a command that has been sent and the information returned to the responsible parser
        object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error);

        //Cancels a command that has been sent
        void CancelCommand();
    } 
}
