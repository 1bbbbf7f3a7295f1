/*
 * Checks each incoming user name and password against the shared user table, but only for callers
 * that the IP range check on the current operation context accepts. A match stores the user name
 * and sets the valid flag in the shared allowed-client record. A caller outside the range clears
 * that flag. Bad credentials and rejected callers both end in a fault carrying a reason code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;
using System.Security.Authentication;


namespace WCF
{
    public class CustomUserPasswordValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            // The range check runs before any null check, so a caller outside the range gets
            // NO_ACCESS even when it sends null credentials.
            if (IPValidator.range_compare(OperationContext.Current))
            {
                Console.WriteLine("[Client IP:Port]:" + OperationContext.Current);

                // Checking if we have a null username parameter.
                if (null == userName)
                {
                    throw new ArgumentNullException("userName");
                }

                if (null == password)
                {
                    throw new ArgumentNullException("password");
                }

                // A password that differs from the stored one ends here with INVALID_CREDENTIALS,
                // and the valid flag is left as it was.
                if (password != WCF.AuthenticationManager.current.users[userName])
                {
                    Console.WriteLine("\nClient NOT Validated");
                    throw new FaultException<MyFaultException>(new MyFaultException() { }, new FaultReason("INVALID_CREDENTIALS"));
                }
                else
                {
                    // The user name and flag go into one shared record, so the most recent
                    // successful login overwrites the previous one.
                    WCFallowedClientDB.current.userName = userName;
                    WCFallowedClientDB.current.isValid = true;
                    Console.WriteLine("\nClient Validated");
                }
            }
            else
            {
                WCFallowedClientDB.current.isValid = false;
                Console.WriteLine("Client N/A to access FTPCONFIG site");
                throw new FaultException<MyFaultException>(new MyFaultException() { }, new FaultReason("NO_ACCESS"));            
            }
        }

    }
}
