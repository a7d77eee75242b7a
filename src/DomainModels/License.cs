/*
 * Describes a license with an optional type, a description, a metered-billing flag, product plans
 * keyed by string and a list of features. ProductPlans and Features have no initializer and stay
 * null until assigned.
 */
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Licenses;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class License : Entity
    {
        public LicenseType? LicenseType { get; set; }

        public string Description { get; set; }

        public bool IsMetered { get; set; } // refer https://en.wikipedia.org/wiki/Usage-based_billing

        public Dictionary<string, ProductPlan> ProductPlans { get; set; }

        public List<Feature> Features { get; set; }
    }
}
