using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.itf;

namespace com.quaretra.superstar.client.model.account.based
{ 
}
